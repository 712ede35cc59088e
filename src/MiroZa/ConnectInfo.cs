/*
 * Holds connection settings and session values shared across the client as static fields: the
 * lobby and game server names, addresses and ports, the protocol version, server flags, and the
 * login identity and keys. Any code can read and change these mutable fields.
 */
namespace MiroZa
{
    public static class ConnectInfo
    {
        public static string s_szLobbyServerName = string.Empty;
        public static string s_szGamerServerName = string.Empty;

        /// <summary>
        /// The LOBBY_SERVER_IP environment variable overrides the lobby address; the fixed fallback
        /// is used only when it is unset.
        /// </summary>
        public static string s_szLobbyServerIP = System.Environment.GetEnvironmentVariable("LOBBY_SERVER_IP") ?? "203.0.113.10";
		public static string s_szGameServerIP = "203.0.113.10";

        public static int c_LobbyServer_Port     = 15401;
        public const int c_GameServer_Port = 15101;

        public const int c_Protocol_Version = 1;

        public static int protocolVersion = 0;
        public static int gserverSystemBits = 0;
        public static int gserverEventBits = 0;

        public static byte gserverExecVersion = 0;

		public static string s_szId = "000000000000001";
        public static string s_szPassword = "1";

        public static string s_szName = "00000001";

		public static int   s_nAuthKey = 0;
		public static int   s_nPID = 0;

		public static bool GServerChangeProcess = false;
    }
}
