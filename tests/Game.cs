using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh engine, store and preferences for each test, the scenes registered as the host registers them, and the
    /// host's command reader, so a test plays with the commands a user types.
    /// </summary>
    public class Game : IDisposable
    {
        public readonly StringWriter Screen = new StringWriter();
        public readonly List<string> Log = new List<string>();
        public readonly CommandReader Reader;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "hero-tests-" + Guid.NewGuid().ToString("N"));

        public Game()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("UNITY_PREFS", Path.Combine(Folder, "prefs.json"));
            Environment.SetEnvironmentVariable("PLAYFAB_STORE", Path.Combine(Folder, "store"));
            Environment.SetEnvironmentVariable("ANDROID_ID", "device-1");
            Engine.Reset();
            PlayerPrefs.Reload();
            Scenes.RegisterAll();
            Application.logMessageReceived += OnLog;
            Reader = new CommandReader(Screen, false);
        }

        void OnLog(string aText, string aStack, LogType aType)
        {
            Log.Add(aType + ": " + aText);
        }

        /// <summary>Runs commands, one a line, and returns what they printed.</summary>
        public string Run(string aCommands)
        {
            Screen.GetStringBuilder().Clear();
            foreach (var line in aCommands.Split('\n')) Reader.Run(line);
            return Screen.ToString();
        }

        public void Load(string aScene)
        {
            SceneManager.LoadScene(aScene);
            Reader.Frame();
            Reader.Frame();
        }

        public static bool Active(string aPath)
        {
            return GameObject.Find(aPath) != null;
        }

        public static string Text(string aPath)
        {
            return GameObject.Find(aPath).GetComponent<UnityEngine.UI.Text>().text;
        }

        public static string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>The program stops and starts again on this machine: what was saved stays.</summary>
        public void Restart(string aScene)
        {
            Engine.Reset();
            PlayerPrefs.Reload();
            Scenes.RegisterAll();
            Load(aScene);
        }

        public IEnumerable<string> Exceptions()
        {
            return Log.FindAll(l => l.StartsWith("Exception"));
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            // No script is left to connect again; the next test starts with Photon disconnected.
            Engine.Reset();
            PhotonNetwork.Disconnect();
            var end = DateTime.UtcNow.AddSeconds(3);
            while (PhotonNetwork.connectionStateDetailed != ClientState.Disconnected && DateTime.UtcNow < end) Reader.Frame();
            Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
