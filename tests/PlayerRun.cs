using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

// Each test class runs its own GameServer on the fixed ports of its own loopback address, so classes run side by side.
[assembly: Xunit.CollectionBehavior(MaxParallelThreads = 8)]

namespace Tests
{
    /// <summary>Runs the Player as a user would, with typed commands on its stdin, and gives what it
    /// printed; and the stand-in GameServer beside it.</summary>
    static class PlayerRun
    {
        public const int WebPort = 18090;
        static int s_Servers = 1;
        static readonly AsyncLocal<string> s_Address = new AsyncLocal<string>();

        /// <summary>The address of the server that this test class started (127.0.0.2, .3...).</summary>
        public static string Address => s_Address.Value ?? "127.0.0.1";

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
                psi.Environment["http_proxy"] = $"http://{Address}:{WebPort}";
                psi.Environment["LOBBY_SERVER_IP"] = Address;
            }
            using var p = Process.Start(psi);
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("\r", ""));
            p.StandardInput.Close();
            var stdout = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(timeoutSeconds * 1000)) { p.Kill(true); throw new TimeoutException(stdout.Result); }
            return stdout.Result + stderr.Result;
        }

        /// <summary>A Player pointed at the server that takes its typed commands step by step, as a user
        /// at a terminal does, so that two of them can take turns.</summary>
        public sealed class Live : IDisposable
        {
            readonly Process m_Process;
            readonly StringBuilder m_Output = new StringBuilder();

            public Live()
            {
                var psi = Start("Player.dll");
                psi.Environment["PLAYER_DATA"] = Directory.CreateTempSubdirectory("player").FullName;
                psi.Environment["http_proxy"] = $"http://{Address}:{WebPort}";
                psi.Environment["LOBBY_SERVER_IP"] = Address;
                m_Process = new Process { StartInfo = psi };
                m_Process.OutputDataReceived += (_, e) => { lock (m_Output) m_Output.AppendLine(e.Data); };
                m_Process.ErrorDataReceived += (_, e) => { lock (m_Output) m_Output.AppendLine(e.Data); };
                m_Process.Start();
                m_Process.BeginOutputReadLine();
                m_Process.BeginErrorReadLine();
            }

            /// <summary>What it has printed so far.</summary>
            public string output { get { lock (m_Output) return m_Output.ToString(); } }

            /// <summary>Types the commands ("; " between them).</summary>
            public void Type(string commands)
            {
                m_Process.StandardInput.Write(commands.Replace("; ", "\n").Replace("\r", "") + "\n");
                m_Process.StandardInput.Flush();
            }

            /// <summary>Lets frames run until the text shows (that many times) in what this Player or the server printed.</summary>
            public void WaitFor(string text, Server server, int times = 1, int timeoutSeconds = 120)
            {
                for (var clock = Stopwatch.StartNew(); Count(output, text) < times && Count(server.log, text) < times; Thread.Sleep(500))
                {
                    if (clock.Elapsed.TotalSeconds > timeoutSeconds) throw new TimeoutException(text + "\n" + output);
                    Type("wait 10");   // a third of a second of frames each half second, so that no waits pile up
                }
            }

            static int Count(string s, string text)
            {
                int n = 0;
                for (int i = s.IndexOf(text); i >= 0; i = s.IndexOf(text, i + text.Length)) n++;
                return n;
            }

            /// <summary>Stops it if it still runs (a run that failed half-way).</summary>
            public void Dispose()
            {
                if (!m_Process.HasExited) m_Process.Kill(true);
            }

            /// <summary>Quits and gives all that it printed.</summary>
            public string Quit()
            {
                Type("quit");
                m_Process.StandardInput.Close();
                if (!m_Process.WaitForExit(120 * 1000)) m_Process.Kill(true);
                m_Process.WaitForExit();
                return output;
            }
        }

        /// <summary>The stand-in GameServer on a loopback address of its own, keeping what it prints;
        /// disposing it stops it. The Players that this test class starts after it are pointed at it.</summary>
        public static Server StartServer(string admins = null, string servers = null)
        {
            var psi = Start("GameServer.dll");
            s_Address.Value = $"127.0.0.{Interlocked.Increment(ref s_Servers)}";
            psi.Environment["GAMESERVER_IP"] = Address;
            if (admins != null) psi.Environment["GAMESERVER_ADMINS"] = admins;
            if (servers != null) psi.Environment["GAMESERVER_LIST"] = servers;
            return new Server(psi);
        }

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

            /// <summary>A command typed on its stdin.</summary>
            public void Type(string line) { m_Process.StandardInput.WriteLine(line); m_Process.StandardInput.Flush(); }

            public void Dispose() { m_Process.Kill(true); m_Process.WaitForExit(); }
        }
    }
}
