// Stand-in for the game server and its CDN: a plain stand-in on 127.0.0.1, not a rebuilt server.
// This file is the HTTP plumbing. POST game/<path> is answered by GameState (the envelope of the
// game protocol); GET and HEAD of cdn/, web/ and maintenance/ are answered by GameCdn; dumpheader.php
// (a named host's page, reached through HostProxy) answers the request's headers.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    public sealed class GameServer : IDisposable
    {
        /// <summary>error_id answered by every game call while Maintenance is on (client code 10000 + id).</summary>
        public const int MaintenanceErrorId = 1502;
        /// <summary>error_ids of the rule failures (client code 10000 + id).</summary>
        public const int ErrorSession = 100, ErrorBadRequest = 101, ErrorCoin = 102, ErrorMedal = 103,
            ErrorItem = 105, ErrorLimit = 106, ErrorLogin = 110, ErrorNicknameLength = 201, ErrorNicknameWord = 202;

        readonly GameState state;
        readonly GameCdn cdn;
        HttpListener listener;

        /// <param name="cdnFolder">Folder of the CDN files; default the Cdn folder beside this assembly.</param>
        public GameServer(string cdnFolder = null)
        {
            state = new GameState(this);
            cdn = new GameCdn(cdnFolder ?? Path.Combine(AppContext.BaseDirectory, "Cdn"));
        }

        /// <summary>"http://127.0.0.1:port/" once started.</summary>
        public string BaseUrl { get; private set; }
        public int Port { get; private set; }
        /// <summary>For GARRIREXRacingServerPath.maintenanceView.</summary>
        public string MaintenanceUrl => BaseUrl + "maintenance/";

        /// <summary>While on, every game call answers error_id MaintenanceErrorId.</summary>
        public bool Maintenance { get; set; }
        /// <summary>While on, every game call answers HTTP 503 (the server does not answer).</summary>
        public bool Paused { get; set; }
        /// <summary>CDN file names answered 404 (a download that fails), e.g. "Stage1.unity3d".</summary>
        public System.Collections.Generic.ISet<string> MissingFiles => cdn.Missing;
        /// <summary>Added to the server clock (server_time, gasoline recovery, parts activation).</summary>
        public TimeSpan ClockOffset { get; set; }
        /// <summary>Folder the players are kept in between starts (game-server.json); null: in memory only.</summary>
        public string DataFolder { get; set; }
        /// <summary>Where a line per game call goes ("server> PATH (user ID): error_id N"); null: nowhere.</summary>
        public Action<string> Log { get; set; }
        /// <summary>ghost_data of the opponents in race ready answers; null: the opponent runs on AI.</summary>
        public string OpponentGhostData { get; set; }

        internal DateTime Now => DateTime.UtcNow + ClockOffset;

        /// <summary>The last logged-in player as JSON: base, cars, car_box, parts, items.</summary>
        public JsonObject Snapshot() => state.Snapshot();
        /// <summary>Sets the gasoline of the last logged-in player, as if spent in races.</summary>
        public void SetGasoline(int gasoline) => state.SetGasoline(gasoline);

        public void Start(int port = 0)
        {
            state.Load();
            for (int attempt = 0; ; attempt++)
            {
                int p = port;
                if (p == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    p = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { l.Close(); continue; }
                listener = l;
                Port = p;
                BaseUrl = "http://127.0.0.1:" + p + "/";
                break;
            }
            Task.Run(Loop);
        }

        async Task Loop()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                string method = ctx.Request.HttpMethod;
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.TrimStart('/'));
                if (path.StartsWith("game/"))
                {
                    if (method != "POST") { Send(res, 405, null, null, false); return; }
                    if (Paused) { Send(res, 503, null, null, false); return; }
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    var (status, json) = state.Handle(path.Substring(5), body);
                    Send(res, status, json == null ? null : Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8", false);
                    return;
                }
                if (path == "dumpheader.php")
                {
                    // The developer's header dump (ValvanorHttpWebRequestTest): the request's headers as text.
                    var headers = new StringBuilder();
                    foreach (string key in ctx.Request.Headers.AllKeys) headers.Append(key + ": " + ctx.Request.Headers[key] + "\n");
                    Send(res, 200, Encoding.UTF8.GetBytes(headers.ToString()), "text/plain; charset=utf-8", false);
                    return;
                }
                if (method != "GET" && method != "HEAD") { Send(res, 405, null, null, false); return; }
                var file = cdn.Find(path);
                if (file == null) Send(res, 404, null, null, method == "HEAD");
                else Send(res, 200, file.Value.data, file.Value.type, method == "HEAD");
            }
            catch (Exception e)
            {
                try { Send(res, 500, Encoding.UTF8.GetBytes(e.Message), "text/plain", false); } catch (Exception) { }
            }
            finally
            {
                try { res.Close(); } catch (Exception) { }
            }
        }

        static void Send(HttpListenerResponse res, int status, byte[] data, string type, bool head)
        {
            res.StatusCode = status;
            if (type != null) res.ContentType = type;
            data ??= Array.Empty<byte>();
            res.ContentLength64 = head ? 0 : data.Length;
            if (!head && data.Length > 0) res.OutputStream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (Exception) { }
        }
    }
}
