using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = false, MaxParallelThreads = 2)]

namespace Game.Tests
{
    /// <summary>Runs the Player as the program itself starts it, with typed commands and a fresh data folder.</summary>
    public sealed class PlayerRun : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));

        public PlayerRun() => Directory.CreateDirectory(Data);

        /// <summary>Writes a saved game for the run: PlayerPrefs int and string members as JSON ("\"Coins\":60, …").</summary>
        public void Prefs(string ints, string strings)
            => File.WriteAllText(Path.Combine(Data, "prefs.json"), "{\"Int\":{" + ints + "},\"Float\":{},\"String\":{" + strings + "}}");

        /// <summary>Runs the commands (then quit) with the given extra settings; returns standard output.</summary>
        public string Run(string commands, params (string Name, string Value)[] settings)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            psi.Environment["PLAYER_DATA"] = Data;
            foreach (var (name, value) in settings) psi.Environment[name] = value;
            using var p = Process.Start(psi);
            p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
            p.StandardInput.Close();
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120_000), "the Player did not stop");
            Assert.True(p.ExitCode == 0, "exit code " + p.ExitCode + ": " + err.Result);
            return output;
        }

        public void Dispose() { try { Directory.Delete(Data, true); } catch (IOException) { } }
    }
}
