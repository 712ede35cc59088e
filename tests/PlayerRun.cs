using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>Runs the Player as a user would, with typed commands on its stdin, and gives what it printed.</summary>
    static class PlayerRun
    {
        public static string Root
        {
            get
            {
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
                throw new DirectoryNotFoundException("repo root");
            }
        }

        public static string Run(string commands, string dataDir = null, int timeoutSeconds = 120)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                WorkingDirectory = Root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.Environment["PLAYER_DATA"] = dataDir ?? Directory.CreateTempSubdirectory("player").FullName;
            using var p = Process.Start(psi);
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("\r", ""));
            p.StandardInput.Close();
            var stdout = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(timeoutSeconds * 1000)) { p.Kill(true); throw new TimeoutException(stdout.Result); }
            return stdout.Result + stderr.Result;
        }
    }
}
