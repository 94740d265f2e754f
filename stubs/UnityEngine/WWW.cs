// Stand-in for the Unity 4 engine API (UnityEngine): WWW (http(s), file, jar:file), AssetBundle (zip format), Caching, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Requests run on other threads; results are published by the engine at the start of a later
    // frame (EngineHost.Step), so isDone only changes between frames.
    public sealed class WWW : IDisposable
    {
        internal sealed class Result
        {
            public string error;
            public byte[] bytes;
            public Dictionary<string, string> headers;
        }

        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        static readonly byte[] noBytes = new byte[0];

        readonly string url;
        readonly string cacheFile;
        readonly CancellationTokenSource cts;
        internal readonly Task<Result> task;
        internal readonly int startFrame;
        internal bool disposed;
        Result local;
        bool done;
        string err;
        byte[] data = noBytes;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        AssetBundle bundle;
        bool bundleTried;

        public WWW(string url) : this(url, null, null) { }

        WWW(string url, string readFrom, string cacheFile)
        {
            this.url = url;
            this.cacheFile = cacheFile;
            startFrame = Time.frameCount;
            string source = readFrom ?? url;
            if (source != null && (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                cts = new CancellationTokenSource();
                task = Fetch(source, cts.Token);
            }
            else local = ReadLocal(source);
            EngineCore.pendingWww.Add(this);
        }

        public bool isDone => done;
        public string error => done ? err : null;
        public byte[] bytes => done ? data : noBytes;
        public string text => done ? Decode(data) : "";
        /// <summary>
        /// Jumps from 0 straight to 1 when the result is published, whereas Unity reports
        /// intermediate download progress.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public float uploadProgress => done ? 1f : 0f;
        public Dictionary<string, string> responseHeaders => headers;

        // A new placeholder each time, as Unity allocates a new texture per access.
        public Texture2D texture => done && data.Length > 0 ? Texture2D.Placeholder("", data) : null;

        public AssetBundle assetBundle
        {
            get
            {
                if (!done || err != null) return null;
                if (!bundleTried)
                {
                    bundleTried = true;
                    bundle = AssetBundle.FromBytes(data, url);
                    if (bundle == null) EngineCore.LogWarning("WWW.assetBundle: not an asset bundle: " + url);
                }
                return bundle;
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            cts?.Cancel();
            EngineCore.pendingWww.Remove(this);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => LoadFromCacheOrDownload(url, version, 0u);

        // The crc is not checked.
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            if (!Caching.enabled) return new WWW(url);
            string cached = Caching.PathFor(url, version);
            if (File.Exists(cached)) return new WWW(url, cached, null);
            return new WWW(url, null, cached);
        }

        internal bool IsReadyToPublish => local != null || (task != null && task.IsCompleted);

        internal void Publish()
        {
            var r = local ?? task.Result;
            err = r.error;
            data = r.bytes ?? noBytes;
            headers = r.headers ?? new Dictionary<string, string>();
            if (err == null && cacheFile != null) Caching.Store(cacheFile, data);
            done = true;
        }

        internal static string Decode(byte[] b)
        {
            int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, start, b.Length - start);
        }

        static async Task<Result> Fetch(string url, CancellationToken ct)
        {
            try
            {
                using var resp = await http.GetAsync(url, ct).ConfigureAwait(false);
                var body = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                var h = new Dictionary<string, string>();
                foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                int code = (int)resp.StatusCode;
                h["STATUS"] = "HTTP/" + resp.Version + " " + code + " " + resp.ReasonPhrase;
                return new Result { bytes = body, headers = h, error = code >= 400 ? code + " " + resp.ReasonPhrase : null };
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                return new Result { error = "aborted" };
            }
            catch (Exception e)
            {
                return new Result { error = "Couldn't connect to host: " + e.GetBaseException().Message };
            }
        }

        // file:///abs/path, a plain absolute path, or jar:file://<zip>!/<entry> (Android's packaged files).
        static Result ReadLocal(string url)
        {
            string path = url ?? "";
            try
            {
                if (path.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
                {
                    string rest = path.Substring(11);
                    int sep = rest.IndexOf("!/", StringComparison.Ordinal);
                    if (sep < 0) return new Result { error = "Couldn't open file " + url };
                    using var zip = ZipFile.OpenRead(FilePath(rest.Substring(0, sep)));
                    var entry = zip.GetEntry(rest.Substring(sep + 2));
                    if (entry == null) return new Result { error = "Couldn't open file " + url };
                    using var s = entry.Open();
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    return new Result { bytes = ms.ToArray() };
                }
                if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = FilePath(path.Substring(7));
                else if (!Path.IsPathRooted(path)) return new Result { error = "unsupported URL " + url };
                return new Result { bytes = File.ReadAllBytes(path) };
            }
            catch (Exception)
            {
                return new Result { error = "Couldn't open file " + path };
            }
        }

        static string FilePath(string p)
        {
            string t = p.TrimStart('/');
            if (t.Length >= 2 && t[1] == ':') return t; // Windows drive
            return p.StartsWith("/") ? "/" + t : p;
        }
    }

    /// <summary>
    /// Has no members here, while Unity's WWWForm builds form fields for a POST request; no WWW
    /// constructor here takes a form, so every request is a GET.
    /// </summary>
    public sealed class WWWForm { }

    public class TextAsset : Object
    {
        readonly string content;
        internal TextAsset(string name, string text) { objName = name; content = text; }
        public string text => content;
    }

    // Stand-in format: a zip archive, one entry per asset. Text entries load as TextAsset, images as
    // Texture2D, anything else as a blank GameObject template; a GameObject entry holding JSON
    // {"tag":..,"children":[{"name":..,"tag":..,"children":[..]}]} gets that hierarchy; a node may
    // also name its "components" (type names, as the prefab carries them) and its "position" [x,y,z].
    public sealed class AssetBundle : Object
    {
        static readonly string[] textExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga" };

        readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
        readonly Dictionary<int, Object> loaded = new Dictionary<int, Object>();

        AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] data, string url)
        {
            try
            {
                var ab = new AssetBundle { objName = Path.GetFileNameWithoutExtension(url ?? "") };
                using var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
                foreach (var e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using var s = e.Open();
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    ab.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray()));
                }
                return ab;
            }
            catch (Exception) { return null; }
        }

        public Object mainAsset => !destroyed && entries.Count > 0 ? LoadAt(0) : null;

        public Object Load(string name)
        {
            if (destroyed || name == null) return null;
            for (int i = 0; i < entries.Count; i++)
            {
                string full = entries[i].Key;
                string file = Path.GetFileName(full);
                if (Same(full, name) || Same(file, name) || Same(StripExt(full), name) || Same(Path.GetFileNameWithoutExtension(file), name))
                    return LoadAt(i);
            }
            return null;
        }

        public Object[] LoadAll(Type type)
        {
            var list = new List<Object>();
            if (destroyed) return list.ToArray();
            for (int i = 0; i < entries.Count; i++)
            {
                var o = LoadAt(i);
                if (o != null && type.IsInstanceOfType(o)) list.Add(o);
            }
            return list.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) EngineCore.DestroyNow(o);
            loaded.Clear();
            destroyed = true;
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        static string StripExt(string p) { int dot = p.LastIndexOf('.'); return dot > p.LastIndexOf('/') ? p.Substring(0, dot) : p; }

        Object LoadAt(int i)
        {
            if (loaded.TryGetValue(i, out var o) && o != null) return o;
            string entry = entries[i].Key;
            byte[] data = entries[i].Value;
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            string baseName = Path.GetFileNameWithoutExtension(entry);
            if (Array.IndexOf(textExt, ext) >= 0) o = new TextAsset(baseName, WWW.Decode(data));
            else if (Array.IndexOf(imageExt, ext) >= 0) o = Texture2D.Placeholder(baseName, data);
            else o = BuildTemplate(baseName, data);
            loaded[i] = o;
            return o;
        }

        static GameObject BuildTemplate(string name, byte[] data)
        {
            var root = new GameObject(name, true);
            string text = WWW.Decode(data).Trim();
            if (text.StartsWith("{"))
            {
                try
                {
                    using var doc = JsonDocument.Parse(text);
                    Apply(root, doc.RootElement);
                }
                catch (JsonException) { }
            }
            return root;
        }

        static void Apply(GameObject go, JsonElement e)
        {
            if (e.TryGetProperty("tag", out var tag) && tag.ValueKind == JsonValueKind.String) go.tag = tag.GetString();
            if (e.TryGetProperty("position", out var pos) && pos.ValueKind == JsonValueKind.Array && pos.GetArrayLength() == 3)
                go.tr.lpos = new Vector3(pos[0].GetSingle(), pos[1].GetSingle(), pos[2].GetSingle());
            if (e.TryGetProperty("components", out var comps) && comps.ValueKind == JsonValueKind.Array)
                foreach (var c in comps.EnumerateArray())
                {
                    var type = c.ValueKind == JsonValueKind.String ? EngineCore.FindComponentType(c.GetString()) : null;
                    if (type == null || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
                    {
                        EngineCore.LogWarning("bundle: no component type named '" + c + "'");
                        continue;
                    }
                    var comp = (Component)Activator.CreateInstance(type, true);
                    comp.go = go;
                    go.components.Add(comp);
                }
            if (!e.TryGetProperty("children", out var children) || children.ValueKind != JsonValueKind.Array) return;
            foreach (var c in children.EnumerateArray())
            {
                if (c.ValueKind != JsonValueKind.Object) continue;
                string n = c.TryGetProperty("name", out var nm) && nm.ValueKind == JsonValueKind.String ? nm.GetString() : "GameObject";
                var child = new GameObject(n, true);
                child.tr.parentTr = go.tr;
                go.tr.children.Add(child.tr);
                Apply(child, c);
            }
        }
    }

    // Bundles from LoadFromCacheOrDownload are kept under temporaryCachePath/AssetBundleCache/<url hash>/<version>;
    // the url's query is not part of the key (the game adds a datetime query to every bundle url).
    public static class Caching
    {
        public static bool ready => true;
        public static bool enabled { get; set; } = true;
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
        public static int expirationDelay { get; set; } = 12960000;

        static string Root => Path.Combine(Application.temporaryCachePath, "AssetBundleCache");

        internal static void ResetSettings()
        {
            enabled = true;
            maximumAvailableDiskSpace = 4L * 1024 * 1024 * 1024;
            expirationDelay = 12960000;
        }

        internal static string PathFor(string url, int version)
        {
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes((url ?? "").Split('?')[0]))).ToLowerInvariant();
            return Path.Combine(Root, hash, version.ToString());
        }

        internal static void Store(string file, byte[] data)
        {
            try
            {
                var dir = Path.GetDirectoryName(file);
                if (Directory.Exists(dir)) foreach (var old in Directory.GetFiles(dir)) File.Delete(old);
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(file, data);
            }
            catch (Exception e) { EngineCore.LogWarning("Caching: could not store " + file + ": " + e.Message); }
        }

        public static bool IsVersionCached(string url, int version) => File.Exists(PathFor(url, version));

        public static bool MarkAsUsed(string url, int version)
        {
            var f = PathFor(url, version);
            if (!File.Exists(f)) return false;
            File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
            return true;
        }

        public static bool CleanCache()
        {
            try
            {
                if (Directory.Exists(Root)) Directory.Delete(Root, true);
                return true;
            }
            catch (Exception) { return false; }
        }

        public static long spaceOccupied
        {
            get
            {
                if (!Directory.Exists(Root)) return 0;
                long n = 0;
                foreach (var f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories)) n += new FileInfo(f).Length;
                return n;
            }
        }

        public static long spaceFree => Math.Max(0, maximumAvailableDiskSpace - spaceOccupied);
    }
}
