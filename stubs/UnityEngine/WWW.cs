// Stand-in for the Unity engine: WWW over real HTTP (GET, form POST) or from disk, and AssetBundle read from a list of asset names; decodes nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        internal static int busy;
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string err;
        float prog;
        Texture2D tex;
        AssetBundle bundle;

        public WWW(string url) : this(url, null) { }

        // A URL is fetched in the background; a plain path or file:// URL is read at once.
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Interlocked.Increment(ref busy);
                Task.Run(() => Fetch(form));
                return;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                url = Uri.TryCreate(url, UriKind.Absolute, out Uri u) && u.IsFile ? u.LocalPath : url.Substring(7);
            try
            {
                data = File.ReadAllBytes(url);
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            done = true;
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
                using HttpResponseMessage res = await http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                long len = res.Content.Headers.ContentLength ?? -1;
                using Stream s = await res.Content.ReadAsStreamAsync(cts.Token);
                var ms = new MemoryStream();
                var buf = new byte[16384];
                int n;
                while ((n = await s.ReadAsync(buf, cts.Token)) > 0)
                {
                    ms.Write(buf, 0, n);
                    if (len > 0) prog = (float)ms.Length / len;
                }
                End(ms.ToArray(), res.IsSuccessStatusCode ? null : "HTTP " + (int)res.StatusCode);
            }
            catch (Exception e)
            {
                End(null, e.Message);
            }
        }

        void End(byte[] d, string e)
        {
            lock (cts)
            {
                if (done) return;
                data = d;
                err = e;
                done = true;
            }
            Interlocked.Decrement(ref busy);
        }

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1f : prog;
        public string error => done ? err : null;
        public byte[] bytes => done ? data : null;
        public string text => done && data != null ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : string.Empty;

        public Texture2D texture
        {
            get
            {
                if (tex is null && done && err == null)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(data);
                }
                return tex;
            }
        }

        public AssetBundle assetBundle => bundle ??= done && err == null ? new AssetBundle(text) : null;

        // An unfinished download ends at once with the error "disposed".
        public void Dispose()
        {
            End(data, "disposed");
            cts.Cancel();
        }
    }

    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly string[] names;

        /// <summary>
        /// A Unity AssetBundle is decoded from binary bundle data. This one reads the downloaded
        /// bytes as text, one asset name per line, with blank lines dropped.
        /// </summary>
        internal AssetBundle(string list)
        {
            names = list.Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }

        // The host hands over the object a bundle's asset name stands for.
        public static void Register(string assetName, Object obj) => assets[assetName] = obj;
        public string[] GetAllAssetNames() => (string[])names.Clone();
        /// <summary>
        /// Looks only in the registry shared by all bundles and ignores this bundle's name list. In
        /// Unity, a bundle loads only its own assets.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out Object o) ? o as T : null;
        /// <summary>
        /// The argument is ignored; in Unity, true also destroys the objects loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }
}
