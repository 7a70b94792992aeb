// The hosts file of the stand-ins: every outside host the game names goes to the stand-in server on loopback, over plain ws/http, path and query kept.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Hosts
    {
        static readonly Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads lines of "address[:port] host host ..."; '#' starts a comment.</summary>
        public static void Load(string file)
        {
            map.Clear();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 1; i < parts.Length; i++) map[parts[i]] = parts[0];
            }
        }

        /// <summary>The address a URL really goes to; a host that is not in the file is not reachable from here.</summary>
        public static Uri Rewrite(Uri uri, out string originalHost)
        {
            originalHost = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
            if (!map.TryGetValue(uri.Host, out string address))
            {
                throw new InvalidOperationException("Cannot resolve destination host: " + uri.Host + " is not in the hosts file");
            }
            UriBuilder b = new UriBuilder(uri);
            b.Scheme = uri.Scheme == "https" ? "http" : uri.Scheme == "wss" ? "ws" : uri.Scheme;
            int colon = address.LastIndexOf(':');
            if (colon > 0)
            {
                b.Host = address.Substring(0, colon);
                b.Port = int.Parse(address.Substring(colon + 1));
            }
            else
            {
                b.Host = address;
                if (uri.Scheme == "https" || uri.Scheme == "wss") b.Port = 80;
            }
            return b.Uri;
        }
    }
}
