// Drives the built host as a player does: typed commands on its input, its answers and the game's log back.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Valvara.Tests
{
    /// <summary>
    /// Out is the host's stdout with its answers; Log is its stderr with the game's log.
    /// </summary>
    public record Session(string Out, string Log);

    public static class Play
    {
        /// <summary>A fresh folder for saves and settings (the game's persistentDataPath).</summary>
        public static string NewData() => Directory.CreateTempSubdirectory("valvara-").FullName;

        /// <summary>From the logo to a new game in the first slot, the tutorial's welcome showing.</summary>
        public static readonly string[] NewGame =
            { "click LogoPanel/Root/Logo", "click GameStateTitlePanel/Root/NewGame", "click LoadGamePanel/Root/grid/LoadLabel[0]/empty/New", "wait 1" };

        /// <summary>The tutorial as a player plays it after NewGame: move, wheel, merge the flowers, the shadowed gem, the sun,
        /// unlock area 0, the food popup. Ends with the tutorial done and the popup closed.</summary>
        public static readonly string[] Tutorial =
        {
            "click DirectionPanel/Root/grid/button", "key W 0.3", "wheel -1", "drag 8.5 6.5 9.5 6.5", "wait 2", "tap 12.5 9.5", "tap 12.5 5.5",
            "tap 12.5 5.5", "wait 2", "tap 4.5 6.5", "wait 1", "click GamePanel/Root/Food", "click DirectionPanel/Root/grid/button",
            "click ResourceFoodDialogBoxPanel/Root/Close",
        };

        /// <summary>A new game in a fresh data folder, then the commands.</summary>
        public static Session Game(params string[] commands) => Run(NewData(), [.. NewGame, .. commands]);

        /// <summary>
        /// Set before the game starts, so a later call returns at once and the game is never
        /// started twice.
        /// </summary>
        static bool inProcess;

        /// <summary>Starts a new game inside the test process itself, once: its managers stay for the in-process tests to inspect.</summary>
        public static void InProcess()
        {
            if (inProcess) return;
            inProcess = true;
            // The host takes its data folder from VALVARA_DATA, so this must be set before Run.
            Environment.SetEnvironmentVariable("VALVARA_DATA", NewData());
            // The answers are thrown away; the in-process tests look at the managers instead.
            Valvara.Host.Host.Run(new StringReader(string.Join("\n", NewGame)), TextWriter.Null);
        }

        public static Session Run(string data, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["VALVARA_DATA"] = data;
            using var host = Process.Start(start);
            // Both streams are drained before any command is written, so a full pipe cannot stall
            // the host.
            Task<string> log = host.StandardError.ReadToEndAsync();
            Task<string> output = host.StandardOutput.ReadToEndAsync();
            foreach (string command in commands) host.StandardInput.WriteLine(command);
            // Closing input marks the end of the commands; the host must then exit for WaitForExit
            // to return.
            host.StandardInput.Close();
            // Three minutes at most. Kill(true) also ends child processes.
            if (!host.WaitForExit(180_000)) { host.Kill(true); throw new TimeoutException("host did not end"); }
            // Both reads finish once the host exits and its pipes close.
            return new Session(output.Result, log.Result);
        }
    }
}
