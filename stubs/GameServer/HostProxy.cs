// Stand-in for the hosts that the code names (e.g. http://dev-pc.example/): an HTTP proxy on 127.0.0.1
// that hands each proxy-form request to the stand-in server on this machine. HttpListener answers only
// the host of its prefix, so the request line and Host are rewritten to the server's; the named host
// goes on in X-Forwarded-Host. CONNECT (https) is not answered. No request leaves this machine.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    public sealed class HostProxy : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Uri server;

        /// <summary>"http://127.0.0.1:port/" of the proxy.</summary>
        public string Url { get; }

        /// <param name="serverUrl">The stand-in server, on this machine.</param>
        public HostProxy(string serverUrl)
        {
            server = new Uri(serverUrl);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            Task.Run(Loop);
        }

        /// <summary>
        /// Starts a proxy in front of serverUrl and makes it the process's HTTP proxy (HttpClient.DefaultProxy,
        /// WebRequest.DefaultWebProxy) for every host but this machine's.
        /// </summary>
        public static HostProxy Route(string serverUrl)
        {
            var hosts = new HostProxy(serverUrl);
            var proxy = new WebProxy(hosts.Url, true);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
            return hosts;
        }

        async Task Loop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Relay(client));
            }
        }

        async Task Relay(TcpClient client)
        {
            using (client)
            using (var upstream = new TcpClient())
            {
                try
                {
                    var down = client.GetStream();
                    var head = new StringBuilder();
                    var one = new byte[1];
                    while (!(head.Length >= 4 && head[^1] == '\n' && head[^2] == '\r' && head[^3] == '\n' && head[^4] == '\r'))
                    {
                        if (await down.ReadAsync(one, 0, 1) == 0) return;
                        head.Append((char)one[0]);
                    }
                    var lines = head.ToString().Split("\r\n");
                    var first = lines[0].Split(' ');
                    if (first.Length != 3 || !Uri.TryCreate(first[1], UriKind.Absolute, out var target) || target.Scheme != "http") return;

                    var sent = new StringBuilder(first[0] + " " + target.PathAndQuery + " " + first[2] + "\r\n");
                    sent.Append("Host: " + server.Authority + "\r\nX-Forwarded-Host: " + target.Authority + "\r\nConnection: close\r\n");
                    for (int i = 1; i < lines.Length; i++)
                    {
                        string name = lines[i].Split(':')[0].Trim();
                        if (lines[i].Length == 0 || name.Equals("Host", StringComparison.OrdinalIgnoreCase)
                            || name.Equals("Connection", StringComparison.OrdinalIgnoreCase) || name.Equals("Proxy-Connection", StringComparison.OrdinalIgnoreCase)) continue;
                        sent.Append(lines[i] + "\r\n");
                    }
                    sent.Append("\r\n");

                    await upstream.ConnectAsync(IPAddress.Loopback, server.Port);
                    var up = upstream.GetStream();
                    var bytes = Encoding.Latin1.GetBytes(sent.ToString());
                    await up.WriteAsync(bytes, 0, bytes.Length);
                    await Task.WhenAny(down.CopyToAsync(up), up.CopyToAsync(down));
                }
                catch (Exception) { }
            }
        }

        public void Dispose() => listener.Stop();
    }
}
