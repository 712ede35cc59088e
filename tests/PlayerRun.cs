using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

// Each test class runs its own GameServer on the fixed lobby port: one class at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs the Player as a user would, with typed commands on its stdin, and gives what it
    /// printed; and the stand-in GameServer beside it.</summary>
    static class PlayerRun
    {
        public const int WebPort = 18090;

        public static string Root
        {
            get
            {
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
                throw new DirectoryNotFoundException("repo root");
            }
        }

        static ProcessStartInfo Start(string dll)
            => new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll))
            {
                WorkingDirectory = Root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };

        /// <summary>The Player with these commands; with a server, pointed at it as start.sh does.</summary>
        public static string Run(string commands, string dataDir = null, bool withServer = false, int timeoutSeconds = 120)
        {
            var psi = Start("Player.dll");
            psi.Environment["PLAYER_DATA"] = dataDir ?? Directory.CreateTempSubdirectory("player").FullName;
            if (withServer)
            {
                psi.Environment["http_proxy"] = $"http://127.0.0.1:{WebPort}";
                psi.Environment["LOBBY_SERVER_IP"] = "127.0.0.1";
            }
            using var p = Process.Start(psi);
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("\r", ""));
            p.StandardInput.Close();
            var stdout = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(timeoutSeconds * 1000)) { p.Kill(true); throw new TimeoutException(stdout.Result); }
            return stdout.Result + stderr.Result;
        }

        /// <summary>The stand-in GameServer on this machine's loopback ports, keeping what it prints;
        /// disposing it stops it.</summary>
        public static Server StartServer() => new Server(Start("GameServer.dll"));

        public sealed class Server : IDisposable
        {
            readonly Process m_Process;
            readonly StringBuilder m_Log = new StringBuilder();

            public Server(ProcessStartInfo psi)
            {
                psi.Environment["WEB_PORT"] = WebPort.ToString();
                var listening = new ManualResetEventSlim();
                m_Process = new Process { StartInfo = psi };
                m_Process.OutputDataReceived += (_, e) => { lock (m_Log) m_Log.AppendLine(e.Data); listening.Set(); };
                m_Process.ErrorDataReceived += (_, e) => { lock (m_Log) m_Log.AppendLine(e.Data); };
                m_Process.Start();
                m_Process.BeginOutputReadLine();
                m_Process.BeginErrorReadLine();
                listening.Wait(TimeSpan.FromSeconds(60));   // it prints its ports once it listens
            }

            /// <summary>What it has printed so far.</summary>
            public string log { get { lock (m_Log) return m_Log.ToString(); } }

            public void Dispose() { m_Process.Kill(true); m_Process.WaitForExit(); }
        }
    }
}
