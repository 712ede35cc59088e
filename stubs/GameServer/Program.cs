// Stand-in for the game's servers: the lobby (TCP 15401), the game server (TCP 15101, named with
// its address in the lobby's server list; both on GAMESERVER_IP, default 127.0.0.1) and the web server (HTTP, reached as the
// client's http_proxy). A plain stand-in: a little state per account for the run.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int lobbyPort = 15401, gamePort = Port("GAME_PORT", 15101), webPort = Port("WEB_PORT", 18080);
            Tcp.Listen(lobbyPort, new Lobby(gamePort).Serve);
            Lobby.ListenGameServers(gamePort);   // GAMESERVER_LIST's servers from the game port on
            Tables.root = Web.FindRoot();
            Web.Listen(webPort, Tables.root);
            Console.Out.WriteLine($"[GameServer] lobby {lobbyPort}, game {gamePort}, web {webPort} on {Tcp.Address} (use http_proxy=http://{Tcp.Address}:{webPort})");
            Admin.ReadCommands();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static int Port(string name, int fallback)
            => int.TryParse(Environment.GetEnvironmentVariable(name), out int p) ? p : fallback;
    }
}
