// Stand-in for the game's own HTTP server, which is not rebuilt: it binds 127.0.0.1 and answers
// every request with {"data": {"path", "method", "params"}} echoed from the request itself; it can
// be told to fail the next requests (HTTP 500) or to stall (hold them unanswered).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class StubGameServer
{
    HttpListener listener;
    List<HttpListenerContext> stalled = new List<HttpListenerContext>();

    public string url;
    public int failNext;
    public bool stall;
    public List<string> requests = new List<string>();

    public StubGameServer(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        url = "http://127.0.0.1:" + port + "/api/v1/";
        listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Listen);
    }

    async Task Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath.Substring(new Uri(url).AbsolutePath.Length);
        var parameters = Parse(request.Url.Query.TrimStart('?'));
        using (var reader = new StreamReader(request.InputStream))
        {
            foreach (var p in Parse(reader.ReadToEnd()))
                parameters[p.Key] = p.Value;
        }
        lock (this)
        {
            requests.Add(request.HttpMethod + " " + path);
            if (stall)
            {
                stalled.Add(context);
                return;
            }
            if (failNext > 0)
            {
                failNext--;
                context.Response.StatusCode = 500;
                context.Response.Close();
                return;
            }
        }
        var data = new Dictionary<string, object> { { "path", path }, { "method", request.HttpMethod }, { "params", parameters } };
        byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "data", data } }));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static Dictionary<string, object> Parse(string text)
    {
        var result = new Dictionary<string, object>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            result[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : string.Empty;
        }
        return result;
    }

    static string Unescape(string s)
    {
        return Uri.UnescapeDataString(s.Replace('+', ' '));
    }

    public void Stop()
    {
        lock (this)
        {
            foreach (var context in stalled)
                context.Response.Abort();
            stalled.Clear();
        }
        listener.Close();
    }
}
