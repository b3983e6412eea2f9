/*
 * Checks the game's start in two ways. One test runs the host program as its own process, with
 * preferences and store files set through environment variables. It feeds the host a command
 * session on standard input and searches the printed output. The other test drives the game
 * in-process from consent to the game screen, then loads each remaining scene and checks that no
 * exception was raised.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The start: the host program itself, and every scene reached the way a player or a developer reaches it.</summary>
    public class StartTests : Game
    {
        [Fact]
        public void TheHostProgramPlaysTheReadmesSessionToTheGameScreen()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            // The host's preferences and store go to files under this test's folder.
            start.Environment["UNITY_PREFS"] = Path.Combine(Folder, "host-prefs.json");
            start.Environment["PLAYFAB_STORE"] = Path.Combine(Folder, "host-store");
            using (var host = Process.Start(start))
            {
                host.StandardInput.Write("wait 0.5\nshow\nclick Canvas/Accept\nwait 2\nclick Menu_HeroSelection/Play\nwait 2\nshow\nunits\nquit\n");
                // Closing the input after quit lets ReadToEnd return once the host ends.
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                Assert.Contains("scene GDPR", output);
                Assert.Contains("scene _GameScreen", output);
                Assert.Contains("Canvas/BuyWindow/Slot0/Name: Warrior", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void EverySceneLoadsWithNoException()
        {
            Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:9");
            Load("_StartScreen");
            Run("click Canvas/Accept\nwait 1\nclick Menu_HeroSelection/Play\nwait 2");
            Assert.Equal("_GameScreen", Scene);
            string output = Run("click Canvas/BuyWindow/Slot0\nclick Canvas/ReadyButton\nwait 0.5\nunits");
            // An output naming creep twice splits into three pieces, so the count of pieces minus
            // one must be 2 once the round starts.
            Assert.Equal(2, output.Split("creep").Length - 1);
            foreach (var scene in new[] { "CombatTesting", "CFX_Demo", "Demo2DJumpAndRun", "AppodealDemo" })
            {
                Run("scene " + scene + "\nwait 3");
                Assert.Equal(scene, Scene);
            }
            Assert.Empty(Exceptions());
        }
    }
}
