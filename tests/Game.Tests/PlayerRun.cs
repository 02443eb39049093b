using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// A saved game past the tutorial with the games list open and the given adult pets (kind, x, z; ids 0, 1, … in order),
        /// plus more ints and strings (",\"Coins\":60, …").
        /// </summary>
        public void Adults(string ints, string strings, params (string Pet, float X, float Z)[] pets)
            => Prefs("\"gameLaunched\":1,\"tutorialMode\":1,\"GamesUnlocked\":1,\"AnimalId\":" + pets.Length
                + string.Concat(pets.Select((p, n) => $",\"{p.Pet}\":3,\"{p.Pet}Number\":{n},\"animalId {n}_first_time_appear\":1")) + ints,
                string.Join(",", pets.Select(p => $"\"{p.Pet}x\":\"{Saved(p.X)}\",\"{p.Pet}z\":\"{Saved(p.Z)}\"")) + strings);

        static string Saved(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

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
