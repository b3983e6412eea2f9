using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start, in the engine's place: loads the scene named (default "_StartScreen") and runs frames in real time,
    /// reading commands from standard input, until quit or the end of the input. Debug.Log lines print as they come.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] aArgs)
        {
            // The game writes and reads numbers with the current culture: one culture on both sides of the network.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scenes.RegisterAll();
            Application.logMessageReceived += (aText, aStack, aType) =>
                Console.WriteLine((aType == LogType.Log ? "" : aType + ": ") + aText + (aType == LogType.Exception ? Environment.NewLine + aStack : ""));
            SceneManager.LoadScene(aArgs.Length > 0 ? aArgs[0] : "_StartScreen");

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            var reader = new CommandReader(Console.Out, true);
            while (!lines.IsCompleted)
            {
                reader.Frame();
                while (lines.TryTake(out var command))
                    if (!reader.Run(command)) return 0;
            }
            return 0;
        }
    }
}
