// Stand-in for the game's servers: the lobby and the game server over TCP. For each request the
// client sends, the reply that the client's handler reads, built from the request and the state.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MiroZa;

namespace GameServer
{
    static class Tcp
    {
        /// <summary>Accepts clients on the port, each served on its own thread.</summary>
        public static void Listen(int port, Action<Connection> serve)
        {
            var listener = new TcpListener(IPAddress.Any, port);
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

    /// <summary>The lobby: login, then the list of game servers (this one's game server alone).</summary>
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
                        conn.Send(new Packet((int)G2C_PROTOCOL.L2C_R_ENTERLOBBY).b((int)ANSWER.ANS_OK)
                            .d((int)account.uid).d(account.authKey)
                            .b(1).d(1).s("Local").d(BitConverter.ToInt32(IPAddress.Loopback.GetAddressBytes(), 0)).d(m_GamePort)
                            .b(1).b((int)SVR_BUSY_STATE.SVR_BUSY_STATE_LOW));
                        break;
                }
            }
        }
    }
}
