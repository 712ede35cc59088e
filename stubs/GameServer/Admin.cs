// Stand-in for the game's servers: the operator's side. Settings (environment, read at start):
//   GAMESERVER_MAINTENANCE=text          servercheck reports maintenance (status 1) with this text
//   GAMESERVER_MAINTENANCE_FROM/_TO      its dates ("2026-12-15 02:00"; default: from when it was set on, for 2 hours)
//   GAMESERVER_APP_VERSION=1.0.0.1       the app version that servercheck reports (default: the client's own)
//   GAMESERVER_BUNDLE_SIZE=bytes         the size of each asset bundle (default 0: nothing to ask about)
//   GAMESERVER_CAPACITY=n                characters in the world at most; a game login past it is closed (CC_OVERPOPULATION)
//   GAMESERVER_BLOCKED=name,...          blocked accounts (a character's name or a user id): the lobby answers ANS_ERR_BLOCKEDUSER_AUTH
// and commands typed on GameServer's stdin, one a line:
//   maintenance TEXT | maintenance off   version X.X.X.X   bundles BYTES   capacity N
//   kick NAME        G2C_CLOSE CC_KICK to that character's session
//   block NAME       as GAMESERVER_BLOCKED, from the account's next lobby login
//   pause SECONDS    the lobby and the game server read nothing for that long (no ping is answered)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MiroZa;

namespace GameServer
{
    static class Admin
    {
        static readonly object s_Lock = new object();
        static string s_Maintenance = Env("GAMESERVER_MAINTENANCE"), s_From, s_To;
        static string s_Version = Env("GAMESERVER_APP_VERSION");
        static int s_BundleSize = int.TryParse(Env("GAMESERVER_BUNDLE_SIZE"), out int size) ? size : 0;
        static int s_Capacity = int.TryParse(Env("GAMESERVER_CAPACITY"), out int n) ? n : int.MaxValue;
        static readonly HashSet<string> s_Blocked = new HashSet<string>((Env("GAMESERVER_BLOCKED") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
        static DateTime s_PauseEnd;

        static Admin() { if (s_Maintenance != null) Dates(); }

        static string Env(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        static void Dates()
        {
            var now = DateTime.Now;
            s_From = Env("GAMESERVER_MAINTENANCE_FROM") ?? now.ToString("yyyy-MM-dd HH:mm");
            s_To = Env("GAMESERVER_MAINTENANCE_TO") ?? now.AddHours(2).ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>Reads the typed commands on stdin (none when stdin is empty, as for a server started in the background).</summary>
        public static void ReadCommands()
            => new Thread(() => { for (string l; (l = Console.In.ReadLine()) != null;) Command(l.Trim()); }) { IsBackground = true }.Start();

        static void Command(string line)
        {
            var w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            string arg = w.Length > 1 ? w[1].Trim() : "";
            lock (s_Lock)
                switch (w[0])
                {
                    case "maintenance":
                        s_Maintenance = arg == "off" || arg == "" ? null : arg;
                        if (s_Maintenance != null) Dates();
                        Log($"maintenance {(s_Maintenance == null ? "off" : $"on: {s_Maintenance} ({s_From}~{s_To})")}");
                        return;
                    case "version": s_Version = arg; Log($"app version for servercheck: {arg}"); return;
                    case "bundles": s_BundleSize = int.Parse(arg); Log($"bundle size: {arg} bytes each"); return;
                    case "capacity": s_Capacity = int.Parse(arg); Log($"capacity: {arg} characters in the world"); return;
                    case "block": s_Blocked.Add(arg); Log($"blocked: {arg}, from its next lobby login"); return;
                    case "pause":
                        s_PauseEnd = DateTime.UtcNow.AddSeconds(double.Parse(arg));
                        Log($"pause: the lobby and the game server answer nothing for {arg} s");
                        new Thread(() => { Thread.Sleep(TimeSpan.FromSeconds(double.Parse(arg))); Log("pause over: answering again"); }) { IsBackground = true }.Start();
                        return;
                    case "kick":
                        var s = World.ByName(arg);
                        if (s == null) { Log($"kick: {arg} is not in the world"); return; }
                        s.Send(new Packet((int)G2C_PROTOCOL.G2C_CLOSE).b((int)CLOSE_CONNECT.CC_KICK));
                        Log($"kick: {arg} (G2C_CLOSE CC_KICK)");
                        return;
                    default: Log($"unknown command: {line} (maintenance, version, bundles, capacity, kick, block, pause)"); return;
                }
        }

        static void Log(string s) => Console.Out.WriteLine("[GameServer] " + s);

        /// <summary>servercheck's inspectInfo fields: maintenance (status 1, its text and dates) and the app version.</summary>
        public static string Inspection(string clientVersion)
        {
            lock (s_Lock)
            {
                string version = s_Version ?? clientVersion, text = (s_Maintenance ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
                Log($"servercheck: maintenance {(s_Maintenance == null ? "off" : "on")}, app version {version}");
                return $"\"description\":\"{text}\",\"status\":{(s_Maintenance == null ? 0 : 1)},\"st_date\":\"{s_From}\",\"ed_date\":\"{s_To}\"," +
                       $"\"app_and_version\":\"{version}\",\"app_ios_version\":\"{version}\"";
            }
        }

        /// <summary>A blank bundle of the set size (blank lines: no content for the engine).</summary>
        public static byte[] Bundle() { lock (s_Lock) return Enumerable.Repeat((byte)'\n', s_BundleSize).ToArray(); }

        /// <summary>While a pause lasts, a reader of the lobby or the game server waits.</summary>
        public static void Hold()
        {
            for (TimeSpan left; (left = s_PauseEnd - DateTime.UtcNow) > TimeSpan.Zero;) Thread.Sleep(left);
        }

        /// <summary>The lobby's answer to a blocked account's login (true: answered so).</summary>
        public static bool Blocked(Connection conn, Account account)
        {
            lock (s_Lock)
                if (!s_Blocked.Contains(account.userId) && !account.characters.Any(c => s_Blocked.Contains(c.name))) return false;
            Log($"lobby login refused: {account.userId} is blocked (ANS_ERR_BLOCKEDUSER_AUTH)");
            conn.Send(new Packet((int)G2C_PROTOCOL.L2C_R_ENTERLOBBY).b((int)ANSWER.ANS_ERR_BLOCKEDUSER_AUTH));
            return true;
        }

        public static int capacity { get { lock (s_Lock) return s_Capacity; } }
    }

    sealed partial class GameSession
    {
        /// <summary>A game login when the world holds the capacity: G2C_CLOSE CC_OVERPOPULATION (true: closed so).</summary>
        bool Overpopulated()
        {
            int count = World.InWorld().Count;
            if (count < Admin.capacity) return false;
            Console.Out.WriteLine($"[GameServer] game login refused: {m_Account.userId}, {count} of {Admin.capacity} in the world (G2C_CLOSE CC_OVERPOPULATION)");
            Send(P(G2C_PROTOCOL.G2C_CLOSE).b((int)CLOSE_CONNECT.CC_OVERPOPULATION));
            return true;
        }
    }
}
