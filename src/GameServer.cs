/*
 * Queues HTTP requests and sends them one at a time from a coroutine, or passes each straight to a
 * local handler when isLocal is set. Request prefixes the relative url with host and appends the
 * RequestData to the queue. DownloadWWW starts the request at the head, waits for its www, calls
 * Notify, and removes it only after something marks it processed. Update aborts a send that runs
 * longer than waitTime seconds. After five failed tries, OnError opens one error dialog, which
 * pauses the queue until OnRetry queues the request again.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

public class GameServer : MonoBehaviour {

	/// <summary>
	/// Set in Awake; PromotionWindowData reads domain through it, so this object must have woken
	/// first.
	/// </summary>
	public static GameServer current;

	public bool isDebug = true;
	public string prod = "http://prod.example/api/v1/";
	
	public string debug = "http://debug.example/api/v1/";

	public string prod_domain = "http://prod.example";
	public string debug_domain = "http://debug.example";

	DialogBase errorWindowInstance;

	[Space(10)]
	public bool isLocal = false;
	OFServer localServer;

	[Space(10)]
	public string projectKey = "YOUR_PROJECT_KEY";

	public string host {
		get {
			return isDebug ? debug : prod;
		}

	}

	public string domain {
		get {
			return isDebug ? debug_domain : prod_domain;
		}
		
	}
	
	public static string key = string.Empty;
	static string m_skey = string.Empty;

	/// <summary>
	/// Read from PlayerPrefs on first use while the cached static is empty; ResetSession empties
	/// both.
	/// </summary>
	public string skey {
		get {
			if(string.IsNullOrEmpty(m_skey)) {
				m_skey = PlayerPrefs.GetString("AUTH_SECRET",string.Empty);
			}
			return m_skey;
		}

	}

	static int request_num;

	/// <summary>
	/// Every read increments the counter, so each access yields a new number; CurrentRequestNumber
	/// reads it without changing it.
	/// </summary>
	public static int RequestNumber {
		get {
			return ++request_num;
		}
	}

	public static int CurrentRequestNumber {
		get {
			return request_num;
		}
	}

	public static void ResetSession() {
		m_skey = string.Empty;
		PlayerPrefs.SetString("AUTH_SECRET",string.Empty);
		PlayerPrefs.Save();
	}

	void Awake() {
		current = this;
		DontDestroyOnLoad(gameObject);
		if(isLocal) {
			localServer = OFServer.Create();
		}
		else{
			StartCoroutine("DownloadWWW");
		}
	}

	List <RequestData> requests = new List<RequestData>();

	public void Request(string url, Action<RequestData> callback) {
		Request(url,"GET",callback);
	}

	public void Request(string url,string method, Action<RequestData> callback) {
		Request(url,method,null,callback);	
	}

	public RequestData Request(string url,string method, Dictionary<string, object> parameters, Action<RequestData> callback) {
		RequestData rd = new RequestData(host + url,parameters,method,callback);
		rd.short_url = url;
		if(isLocal && localServer != null) {
			localServer.ProcessRequest(rd);
			return rd;
		}
		else {
			requests.Add(rd);
		}
		return rd;
	}

	float waitTime = 6f;

	float elapsedTime;
	bool isDownloading = false;
	RequestData currentRD = null;

	void Update() {
		if(isLocal) {
			return;
		}
		elapsedTime += Time.deltaTime;
		// Only counts while a send is in flight; elapsedTime is reset to zero when each send
		// starts.
		if(elapsedTime >= waitTime && isDownloading) {
			if(Game.debug) Debug.LogWarning("##################  TIMEOUT");
			currentRD.DisposeWWW();
			isDownloading = false;
		}
    }

	IEnumerator DownloadWWW() {
		while(gameObject) {

			if(requests.Count > 0) {
				// While the error dialog exists no request is sent, so the whole queue waits for
				// the user.
				if(errorWindowInstance == null) {
					RequestData rd = requests[0];
					rd.Init();
					rd.processed = false;
					elapsedTime = 0f;
					isDownloading = true;
					currentRD = rd;
					if(Game.debug) Debug.LogWarning("##################  TRY SEND " + rd.errorCounter);
					yield return rd.www;
					isDownloading = false;

					// A missing www and an error both wait half a second and count a failure; the
					// request stays at the head and is sent again on the next pass.
					if(rd.www == null) {
						yield return new WaitForSeconds(0.5f);
						rd.errorCounter += 1;
						if(rd.errorCounter >= 5) {
							OnError(rd);
						}
					}
					else if(rd.www.error != null) {
						if(Game.debug) Debug.LogWarning(rd.www.url + "  ERROR = " + rd.www.error);
						yield return new WaitForSeconds(0.5f);
						rd.errorCounter += 1;
						if(rd.errorCounter >= 5) {
							OnError(rd);
						}
					}
					else {
						if(Game.debug) Debug.LogWarning(rd.www.url + "  SUCCESS = " + rd.www.text);
					}
					rd.Notify();

					// The queue stays blocked until the callback side or OnRetry sets processed.
					// For example, with queue [A] after A's fifth failure, OnRetry makes it [A, A]
					// and sets processed, then RemoveAt(0) leaves [A].
					while(!rd.processed) {
						yield return new WaitForSeconds(0.1f);
					}
					requests.RemoveAt(0);
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void OnRetry(RequestData rd) {
		rd.Refresh();
		requests.Add(rd);
		rd.processed = true;
	}

	public void OnError(RequestData rd) {
		if (errorWindowInstance == null)
		{
			// Resetting the counter gives the retried request five more attempts.
			rd.errorCounter = 0;
			errorWindowInstance = DialogManager.ShowDialog(EDialogType.Internet_Error_Dialog, new Dictionary<string, object>{{"request", rd}});
		}
	}

	public void NotifyError(string text, RequestData req) {
		text = req.www.text + "  |||  " + text;
		if(Game.debug)
			Debug.LogWarning("############## SEND ERROR : " + text);
		string link = host + "errors/log";
		Dictionary<string, object> cols = new Dictionary<string, object> {
			{"error",text},
		};
		// Sent on its own coroutine, outside the queue, so it neither waits for the error dialog
		// nor triggers it.
		RequestData rd = new RequestData(link, cols, "POST", null);
		StartCoroutine(SendError(rd));
	}

	IEnumerator SendError(RequestData rd) {
		rd.Init();
		yield return rd.www;
		rd.DisposeWWW();
	}
}
