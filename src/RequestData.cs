using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One request to the game server: Init makes it ready for an attempt, Notify ends the attempt.
/// </summary>
public class RequestData
{
    public string url;
    public string short_url;
    public string full_url;
    public string method;
    public Dictionary<string, object> parameters;
    public Action<RequestData> callback;

    public WWW www;
    public JSON Result;
    public bool isSuccess;
    public bool processed;
    public int errorCounter;

    bool local;

    public RequestData(string url, Dictionary<string, object> parameters, string method, Action<RequestData> callback)
    {
        this.url = url;
        this.parameters = parameters ?? new Dictionary<string, object>();
        this.method = method;
        this.callback = callback;
    }

    /// <summary>
    /// Adds the session parameters and builds the full URL; Result holds the parameters until an
    /// answer replaces them. Only the remote mode opens a WWW.
    /// </summary>
    public void Init()
    {
        GameServer gs = GameServer.current;
        if (gs != null)
        {
            parameters["project_key"] = gs.projectKey;
            parameters["request_number"] = GameServer.RequestNumber;
            if (!string.IsNullOrEmpty(gs.skey))
                parameters["auth_secret"] = gs.skey;
        }
        Result = new JSON();
        foreach (var p in parameters)
            Result.fields[p.Key] = p.Value;

        isSuccess = false;
        full_url = url;
        WWWForm form = new WWWForm();
        string query = string.Empty;
        foreach (var p in parameters)
        {
            string value = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
            form.AddField(p.Key, value);
            query += (query.Length == 0 ? "?" : "&") + Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(value);
        }
        if (method != "POST")
            full_url += query;

        local = gs != null && gs.isLocal;
        if (local)
            return;
        www = method == "POST" ? new WWW(full_url, form) : new WWW(full_url);
    }

    public void DisposeWWW()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    public void Refresh()
    {
        DisposeWWW();
        isSuccess = false;
        processed = false;
    }

    /// <summary>
    /// On success the answer's data becomes Result and the callback runs; a failure below the
    /// fifth is retried at the back of the queue, and after OnError the error dialog's retry does it.
    /// </summary>
    public void Notify()
    {
        if (local || ReadAnswer())
        {
            isSuccess = true;
            if (callback != null)
                callback(this);
            processed = true;
        }
        else if (errorCounter > 0)
        {
            GameServer.current.OnRetry(this);
        }
    }

    bool ReadAnswer()
    {
        if (www == null || www.error != null)
            return false;
        try
        {
            JSON answer = new JSON(www.text);
            if (!answer.fields.ContainsKey("data"))
                return false;
            Result = answer.ToJSON("data");
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public T GetParameter<T>(string key)
    {
        object value;
        if (!parameters.TryGetValue(key, out value) || value == null)
            return default(T);
        if (value is T)
            return (T)value;
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
