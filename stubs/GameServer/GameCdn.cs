// Stand-in for the game's CDN: a plain stand-in, not a rebuilt CDN. It serves from the files
// under Cdn/ (copied to the output):
//   cdn/...          asset bundles and the version table. Each folder Cdn/bundles/<bundle file name>/
//                    becomes, at start, a bundle in the engine stand-in's format (a zip archive, one
//                    entry per file, in ordinal name order). A request is matched by its last path
//                    segment against the plain file names and against the names the client hashes
//                    them to (AssetBundleProxy.GetHashName with the client's placeholder key and
//                    version); the folder segments and the query are ignored.
//   web/<sub>/...    the web-view pages, Cdn/web/<path> (the client's web-view sub folder is skipped).
//   maintenance/...  Cdn/maintenance/<path>.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    sealed class GameCdn
    {
        /// <summary>The client's hash header: AssetBundlePathService serverKey + serverVersion.</summary>
        const string HashHeader = "YOUR_SERVER_KEY" + "00100";
        /// <summary>File name of the version table: {"bundle file name":{"version":1,"crc":"0"}}.</summary>
        const string VersionTableName = "version.json";

        readonly string root;
        readonly Dictionary<string, (string name, byte[] data)> files = new Dictionary<string, (string, byte[])>();
        /// <summary>File names answered as missing (a download that fails).</summary>
        public readonly HashSet<string> Missing = new HashSet<string>();

        public GameCdn(string root)
        {
            this.root = Path.GetFullPath(root);
            var table = new JsonObject();
            string bundles = Path.Combine(this.root, "bundles");
            if (Directory.Exists(bundles))
                foreach (var dir in Directory.GetDirectories(bundles).OrderBy(d => d, StringComparer.Ordinal))
                {
                    string name = Path.GetFileName(dir);
                    Add(name, Zip(dir));
                    table[name] = new JsonObject { ["version"] = 1, ["crc"] = "0" };
                }
            Add(VersionTableName, Encoding.UTF8.GetBytes(table.ToJsonString()));
        }

        void Add(string name, byte[] data)
        {
            files[name] = (name, data);
            files[HashName(name)] = (name, data);
        }

        static byte[] Zip(string dir)
        {
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
                foreach (var file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
            return ms.ToArray();
        }

        /// <summary>The client's AssetBundleProxy.GetHashName(header, name), computed the same way.</summary>
        static string HashName(string src)
        {
            byte[] crt = Encoding.ASCII.GetBytes(HashHeader + src);
            int idx = src.LastIndexOf('.') - 1;
            if (idx <= 0) idx = crt.Length - 1;
            (crt[0], crt[idx]) = (crt[idx], crt[0]);
            byte[] h = SHA1.HashData(crt);
            (h[0], h[h.Length - 1]) = (h[h.Length - 1], h[0]);
            return Convert.ToHexString(h).ToLowerInvariant();
        }

        public (byte[] data, string type)? Find(string path)
        {
            if (path.StartsWith("cdn/"))
                return files.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out var f) && !Missing.Contains(f.name) ? (f.data, "application/octet-stream") : null;
            if (path.StartsWith("web/"))
            {
                string rel = path.Substring(4);
                return File(Path.Combine("web", rel)) ?? (rel.Contains('/') ? File(Path.Combine("web", rel.Substring(rel.IndexOf('/') + 1))) : null);
            }
            if (path.StartsWith("maintenance/")) return File(path);
            return null;
        }

        (byte[] data, string type)? File(string rel)
        {
            string full = Path.GetFullPath(Path.Combine(root, rel));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar) || !System.IO.File.Exists(full)) return null;
            string type = Path.GetExtension(full) switch
            {
                ".html" => "text/html; charset=utf-8",
                ".json" => "application/json; charset=utf-8",
                ".txt" => "text/plain; charset=utf-8",
                _ => "application/octet-stream",
            };
            return (System.IO.File.ReadAllBytes(full), type);
        }
    }
}
