// Stand-in for the game's web servers, reached as the client's http_proxy: the version and
// maintenance check, the user check, the caller's address (ipinfo.io/ip), and the asset bundle
// server (the bundle list and a blank file for each bundle). Plain HTTP/1.1 GET and HEAD.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    static class Web
    {
        /// <summary>The bundles that the client's code opens by name.</summary>
        static readonly string[] Bundles = { "vb_scene_now.unity3d", "vb_fx.dat" };
        static string s_Version = "1.0.0.0";

        public static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        public static void Listen(int port, string root)
        {
            // the client's version, as Unity's player settings give it to Application.version
            var settings = Path.Combine(root, "ProjectSettings", "ProjectSettings.asset");
            var m = File.Exists(settings) ? Regex.Match(File.ReadAllText(settings), @"bundleVersion:\s*(\S+)") : Match.Empty;
            if (m.Success) s_Version = m.Groups[1].Value;
            var listener = new TcpListener(Tcp.Address, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => { try { Serve(client); } catch (Exception e) { Console.Error.WriteLine("[GameServer] web: " + e.Message); } finally { client.Close(); } })
                    { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            if (string.IsNullOrEmpty(requestLine)) return;
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // headers
            var parts = requestLine.Split(' ');
            string method = parts[0], target = parts[1];
            var uri = target.StartsWith("http") ? new Uri(target) : new Uri("http://localhost" + target);
            string remote = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
            var (status, type, body) = Answer(uri, remote);
            Console.Out.WriteLine($"[GameServer] web {method} {uri} -> {status}");
            var head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            if (method != "HEAD") stream.Write(body);
            stream.Flush();
        }

        static (int, string, byte[]) Answer(Uri uri, string remote)
        {
            string path = uri.AbsolutePath;
            if (uri.Host == "ipinfo.io" && path == "/ip") return Text(remote + "\n");
            if (path.EndsWith("/shop/servercheck"))
                return Json("{\"inspectInfo\":{\"Idx\":1," + Admin.Inspection(s_Version) + "," +   // maintenance and app version: Admin.cs
                            $"\"file_and_version\":\"1\",\"file_ios_version\":\"1\"}}," +
                            "\"serverInfo\":[{\"Idx\":1,\"ServerIdx\":1,\"Name\":\"Local\",\"Status\":0}]}");
            if (path.TrimEnd('/').EndsWith("/shop/UserCheck"))
            {
                string uid = Query(uri, "uid");
                return Json($"{{\"RegistUser\":\"{(World.IsRegistered(uid) ? "true" : "false")}\"}}");
            }
            if (path.TrimEnd('/').EndsWith("/shop/Coupon")) return Coupon(uri);
            var bundle = Regex.Match(path, @"/Ver\.[^/]+/(.+)$");
            if (bundle.Success)
            {
                string name = bundle.Groups[1].Value;
                if (name == "Android") return Bytes(Encoding.UTF8.GetBytes(string.Join("\n", Bundles.Select(b => b + " " + Hash(b))) + "\n"));
                if (Bundles.Contains(name)) return Bytes(Admin.Bundle());
            }
            return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        /// <summary>StoreManager.UseCoupon's GET /shop/Coupon/?uid=&amp;code=: GameServer's answer for the
        /// code (Rewards.cs, Coupons.txt), as {"Result":"true" or "false","Message":text}.</summary>
        static (int, string, byte[]) Coupon(Uri uri)
        {
            var (ok, message) = GameSession.UseCoupon(Query(uri, "uid"), Query(uri, "code"));
            return Json($"{{\"Result\":\"{(ok ? "true" : "false")}\",\"Message\":\"{message.Replace("\"", "'")}\"}}");
        }

        static string Hash(string name)
        {
            using var md5 = System.Security.Cryptography.MD5.Create();
            return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(name + s_Version))).ToLowerInvariant();
        }

        static string Query(Uri uri, string key)
        {
            foreach (var kv in uri.Query.TrimStart('?').Split('&'))
            {
                var pair = kv.Split('=', 2);
                if (pair[0] == key) return pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "";
            }
            return "";
        }

        static (int, string, byte[]) Text(string s) => (200, "text/plain", Encoding.UTF8.GetBytes(s));
        static (int, string, byte[]) Json(string s) => (200, "application/json", Encoding.UTF8.GetBytes(s));
        static (int, string, byte[]) Bytes(byte[] b) => (200, "application/octet-stream", b);
    }
}
