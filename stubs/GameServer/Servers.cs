// Stand-in for the game's servers: the lobby and the game server over TCP. For each request the
// client sends, the reply that the client's handler reads, built from the request and the state.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MiroZa;

namespace GameServer
{
    static class Tcp
    {
        /// <summary>The loopback address that the servers listen on (GAMESERVER_IP, default 127.0.0.1), so
        /// that runs side by side can each have their own.</summary>
        public static readonly IPAddress Address = IPAddress.Parse(Environment.GetEnvironmentVariable("GAMESERVER_IP") ?? "127.0.0.1");

        /// <summary>Accepts clients on the port, each served on its own thread.</summary>
        public static void Listen(int port, Action<Connection> serve)
        {
            var listener = new TcpListener(Address, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    var conn = new Connection(client);
                    new Thread(() =>
                    {
                        try { serve(conn); }
                        catch (Exception e) { Console.Error.WriteLine($"[GameServer] {conn.remote}: {e}"); }
                        finally { conn.Close(); }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>The lobby: login, then the list of game servers (GAMESERVER_LIST; this one's game server alone by default).</summary>
    sealed class Lobby
    {
        readonly int m_GamePort;
        public Lobby(int gamePort) { m_GamePort = gamePort; }

        public void Serve(Connection conn)
        {
            for (var frame = conn.Read(); frame != null; frame = conn.Read())
            {
                var r = new Reader(frame.Value.payload);
                switch ((C2G_PROTOCOL)frame.Value.id)
                {
                    case C2G_PROTOCOL.C2L_CONNECT:
                        break;
                    case C2G_PROTOCOL.C2L_ENTERLOBBY:
                        var account = World.Login(r.s(), r.s());
                        if (Admin.Blocked(conn, account)) break;
                        Console.Out.WriteLine($"[GameServer] lobby login: {account.userId}");
                        conn.Send(ServerList(new Packet((int)G2C_PROTOCOL.L2C_R_ENTERLOBBY).b((int)ANSWER.ANS_OK)
                            .d((int)account.uid).d(account.authKey)));
                        break;
                }
            }
        }

        /// <summary>The game servers it lists, from GAMESERVER_LIST: "name:busy,name:busy,..." (busy: a
        /// SVR_BUSY_STATE number, 0 low, 1 middle, 2 high, 3 unavailable, 4 checked); server N (1-based, in list
        /// order) is this machine's game port + N - 1. Unset: one server, "Local", low.</summary>
        public static readonly (string name, SVR_BUSY_STATE busy)[] Servers =
            (Environment.GetEnvironmentVariable("GAMESERVER_LIST") is string list && list.Trim().Length > 0 ? list : "Local:0")
            .Split(',').Select(e => e.Split(':')).Select(e => (e[0].Trim(), (SVR_BUSY_STATE)(e.Length > 1 ? int.Parse(e[1]) : 0))).ToArray();

        /// <summary>The list after the login answer: count, then each server's index, name, address, port,
        /// platform bit and busy state.</summary>
        Packet ServerList(Packet p)
        {
            p.b(Servers.Length);
            for (int i = 0; i < Servers.Length; i++)
                p.d(i + 1).s(Servers[i].name).d(BitConverter.ToInt32(Tcp.Address.GetAddressBytes(), 0)).d(m_GamePort + i)
                    .b(1).b((int)Servers[i].busy);
            if (Servers.Length > 1)
                Console.Out.WriteLine("[GameServer] lobby servers: " + string.Join(", ", Servers.Select((s, i) => $"{i + 1} {s.name} ({s.busy}, port {m_GamePort + i})")));
            return p;
        }

        /// <summary>Each listed game server on its port, all of them this one world; a connection to a
        /// server past the first is printed with that server's index and name.</summary>
        public static void ListenGameServers(int gamePort)
        {
            for (int i = 0; i < Servers.Length; i++)
            {
                int n = i + 1;
                Tcp.Listen(gamePort + i, conn =>
                {
                    if (n > 1) Console.Out.WriteLine($"[GameServer] game server {n} ({Servers[n - 1].name}): {conn.remote} connects");
                    new GameSession(conn).Serve();
                });
            }
        }
    }
}
