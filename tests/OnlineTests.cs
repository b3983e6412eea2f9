using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The online jobs, against the Photon server stand-in started by the test: this test's engine is one player,
    /// a second copy of the program (the host, fed commands on standard input) is the other.
    /// </summary>
    public class OnlineTests : Game, IDisposable
    {
        static readonly string Here = AppContext.BaseDirectory;
        // The build's configuration folder, e.g. bin/Debug/net10.0, is the same for the server stand-in.
        static readonly string ServerDll = Path.GetFullPath(Path.Combine(Here, "..", "..", "..", "..", "stubs", "PhotonServer",
            "bin", new DirectoryInfo(Here).Parent.Name, new DirectoryInfo(Here).Name, "PhotonServer.dll"));

        readonly Host.CommandReader _live;
        readonly List<Child> _children = new List<Child>();
        readonly int _port = FreePort();
        Child _server, _other;

        public OnlineTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _live = new Host.CommandReader(Screen, true);
            Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + _port);
            PlayerPrefs.SetInt("result_gdpr", 1);
            PlayerPrefs.SetInt("HasShownTutorial", 1);
        }

        [Fact]
        public void TwoPlayersSearchingFindEachOtherInOneRoomWithEachOthersNameAndLevel()
        {
            StartServer();
            StartOther("AppodealDemo");
            ToMenu("Rowan");
            // Two wins in a row take the first hero to level 2: a total of 15 against the new player's 14.
            PlayFabHandler.instance.WonGame(0);
            PlayFabHandler.instance.WonGame(0);
            Ask("show", "NamePopup/Field");
            _other.Send("type Menu_HeroSelection/NamePopup/Field Sasha\nclick Menu_HeroSelection/NamePopup/OK");
            Ask("show", "Menu_HeroSelection/Name: Sasha");

            Search();
            Until(() => Active("Canvas/SearchWindow/Versus"));
            Assert.Equal(("Rowan", "15", "Sasha", "14"), (Text("Canvas/SearchWindow/Versus/Name1"), Text("Canvas/SearchWindow/Versus/Level1"),
                Text("Canvas/SearchWindow/Versus/Name2"), Text("Canvas/SearchWindow/Versus/Level2")));
            Assert.Equal(2, PhotonNetwork.room.PlayerCount);
            // The server saw both join this room.
            var room = PhotonNetwork.room.Name;
            Until(() => Regex.Matches(_server.Output(), "joined room " + room).Count == 2);
            var other = Ask("show", "Versus/Name2: Rowan");
            Assert.Equal(("Sasha", "14", "15"), (Value(other, "Versus/Name1"), Value(other, "Versus/Level1"), Value(other, "Versus/Level2")));

            Until(() => Scene == "_GameScreen");
            Assert.False(GameManager.instance.isFightingAi);

            // Back on the menu, a second search shows the other's new name, not the last match's.
            Ask("scene AppodealDemo\nwait 1\nclick Menu_HeroSelection/ChangeName\ntype Menu_HeroSelection/NamePopup/Field Robin\n"
                + "click Menu_HeroSelection/NamePopup/OK\nwait 1\nshow", "Menu_HeroSelection/Name: Robin", aOnce: true);
            Run("scene AppodealDemo");
            Until(() => PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster);
            Search();
            Until(() => Active("Canvas/SearchWindow/Versus"));
            Assert.Equal("Robin", Text("Canvas/SearchWindow/Versus/Name2"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WithoutAServerTheSearchKeepsTryingAndGoesOnOnceTheServerIsUp()
        {
            ToMenu(null);
            Run("click Menu_HeroSelection/Online\nwait 3");
            Assert.Equal("AppodealDemo", Scene);
            Assert.False(PhotonNetwork.connected);
            Assert.Single(Log, l => l.Contains("Photon: no connection to the server"));
            Assert.False(Active("Canvas/SearchWindow/Versus"));

            StartServer();
            // Connected at last, the search makes its own room and waits there.
            Until(() => PhotonNetwork.room != null);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void CancelLeavesTheRoomAndStopsTheSearch()
        {
            StartServer();
            ToMenu(null);
            Search();
            Run("click Canvas/SearchWindow/Panel/Cancel");
            Until(() => PhotonNetwork.room == null && _server.Output().Contains("left room"));
            // A search still going would be in a room again within a few frames.
            var end = DateTime.UtcNow.AddSeconds(1.5);
            while (DateTime.UtcNow < end)
            {
                _live.Frame();
                Assert.Null(PhotonNetwork.room);
            }
            Assert.Equal("AppodealDemo", Scene);
            Assert.False(Active("Canvas/SearchWindow/Versus"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void InAVersusRoundTheMasterFightsBothTeamsTheOtherMirrorsItAndBothCountTheResult()
        {
            StartServer();
            StartOther("AppodealDemo");
            ToMenu(null);
            Ask("show", "Menu_HeroSelection/Level");
            // This side makes the room, so it is the master.
            Search();
            Until(() => Scene == "_GameScreen" && Active("Canvas/ReadyButton"));
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.False(GameManager.instance.isFightingAi);

            // No heroes lose the two creep rounds at once; in the versus round one hero makes a short fight.
            Run("click Canvas/ReadyButton\nwait 0.1\nclick Canvas/ReadyButton\nwait 0.1\nclick Canvas/BuyWindow/Slot0\nclick Canvas/ReadyButton");
            Assert.Equal(2, GameManager.instance.CurrentRound);
            Assert.False(GameManager.instance.RounndIsLive);
            // The other buys one card of each kind, so no two of its heroes merge (walking across the board).
            Ask("show", "Canvas/ReadyButton/Text");
            var deal = Ask("click Canvas/ReadyButton\nwait 0.1\nclick Canvas/ReadyButton\nwait 0.1\nshow", "Canvas/Score", 20, true);
            var buys = Regex.Matches(deal, @"BuyWindow/Slot(\d)/Name: (\w+)").GroupBy(m => m.Groups[2].Value).Select(g => "click Canvas/BuyWindow/Slot" + g.First().Groups[1].Value);
            var hand = Units(Ask(string.Join("\n", buys) + "\nunits\nclick Canvas/ReadyButton", "hero ", 20, true), "hero");
            Assert.NotEmpty(hand);

            // The other's hand is the master's team 1, on the mirrored waypoints.
            Until(() => GameManager.instance.RounndIsLive);
            var team1 = GameManager.instance.AllEnemieHeroes;
            Assert.Equal(hand.Select(u => u.Type + " " + u.Level).OrderBy(s => s), team1.Select(h => h.HeroType + " " + h.Level).OrderBy(s => s));
            foreach (var unit in hand)
                Assert.Contains(team1, h => h.HeroType.ToString() == unit.Type && Vector3.Distance(h.transform.position, -unit.Position) < 0.1f);

            // A second of the fight, then the other shows every fighter where the master has it.
            Run("wait 1");
            Assert.True(GameManager.instance.RounndIsLive);
            // The master waits; the other's skeletons reach the last positions sent.
            Thread.Sleep(800);
            var skeletons = Units(Ask("units", "skeleton ", 20, false, () => Thread.Sleep(16)), "skeleton");
            foreach (var hero in GameManager.instance.AllHeroes.Concat(team1).Where(h => h.HeroType < Hero.HeroTypeEnum.NONE))
                Assert.Contains(skeletons, s => s.Id == hero.NetworkID && s.Type == hero.HeroType.ToString() && s.Level == hero.Level
                    && Vector3.Distance(s.Position, hero.transform.position) < 0.02f);

            Until(() => !GameManager.instance.RounndIsLive, 60, Reader.Frame);
            var master = GameManager.instance;
            Assert.Equal(1, master.Wins + master.Loses);
            // The other counts the opposite: its wins are the master's losses.
            Ask("show", "Canvas/Score: " + master.Loses + " - " + master.Wins);
            Assert.DoesNotContain("Exception", _other.Output());
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void Demo2DJumpAndRunTheMasterMakesSixBoxesAndASecondClientMakesNoMore()
        {
            StartServer();
            Load("Demo2DJumpAndRun");
            Until(() => Boxes().Length == 6);
            Assert.True(PhotonNetwork.isMasterClient);
            var expected = new[] { -4.5f, 4.5f }.SelectMany(x => new[] { 5.5f, 4.5f, 3.5f }.Select(y => new Vector3(x, y, 0)));
            Assert.All(expected, p => Assert.Contains(Boxes(), b => Vector3.Distance(b.position, p) < 0.001f));

            StartOther("Demo2DJumpAndRun");
            Until(() => PhotonNetwork.room.PlayerCount == 2 && _other.Output().Contains("Joined room " + PhotonNetwork.room.Name));
            Run("wait 0.5");
            Assert.Equal(6, Boxes().Length);
            Assert.DoesNotContain("master", _other.Output());
            Assert.Empty(Exceptions());
        }

        static Transform[] Boxes()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Physics Box")).ToArray();
        }

        void ToMenu(string aName)
        {
            Load("AppodealDemo");
            Run("wait 1");
            if (aName != null)
                Run("type Menu_HeroSelection/NamePopup/Field " + aName + "\nclick Menu_HeroSelection/NamePopup/OK\nwait 2");
        }

        /// <summary>Clicks Online and waits in real time until this side is in a room of its own.</summary>
        void Search()
        {
            Run("click Menu_HeroSelection/Online");
            Until(() => PhotonNetwork.room != null);
            Assert.True(PhotonNetwork.isMasterClient);
            _other?.Send("click Menu_HeroSelection/Online");
        }

        void StartServer()
        {
            _server = Start(ServerDll, _port.ToString());
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!_server.Output().Contains("listening") && DateTime.UtcNow < end) Thread.Sleep(20);
            Assert.Contains("listening", _server.Output());
        }

        /// <summary>The second copy of the program: its own preferences and device, this test's store and server.</summary>
        void StartOther(string aScene)
        {
            var prefs = Path.Combine(Folder, "other-prefs.json");
            File.WriteAllText(prefs, "{\"result_gdpr\":1,\"HasShownTutorial\":1}");
            _other = Start(Path.Combine(Here, "Host.dll"), aScene, ("UNITY_PREFS", prefs), ("PLAYFAB_STORE", Path.Combine(Folder, "store")),
                ("ANDROID_ID", "device-2"), ("PHOTON_SERVER", "127.0.0.1:" + _port));
        }

        Child Start(string aDll, string aArguments, params (string, string)[] aSettings)
        {
            var child = new Child(aDll, aArguments, aSettings);
            _children.Add(child);
            return child;
        }

        /// <summary>Runs aFrame (by default one of this program's frames in real time) until aDone.</summary>
        void Until(Func<bool> aDone, float aSeconds = 20, Action aFrame = null)
        {
            var end = DateTime.UtcNow.AddSeconds(aSeconds);
            while (!aDone())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                (aFrame ?? _live.Frame)();
            }
        }

        /// <summary>
        /// Sends the other program aCommands (again every half second unless aOnce) while aFrame runs, until the answer to
        /// the last sending contains aText; returns that answer.
        /// </summary>
        string Ask(string aCommands, string aText, float aSeconds = 20, bool aOnce = false, Action aFrame = null)
        {
            int from = 0, frame = 0;
            Until(() =>
            {
                if (frame++ % 30 == 0 && (!aOnce || frame == 1))
                {
                    from = _other.Count;
                    _other.Send(aCommands);
                }
                return _other.Output(from).Contains(aText);
            }, aSeconds, aFrame);
            // Commands sent in one go print in one go: a moment for the rest of the answer.
            Thread.Sleep(100);
            return _other.Output(from);
        }

        /// <summary>The last value a show printed for the path ending in aPath.</summary>
        static string Value(string aShow, string aPath)
        {
            return Regex.Matches(aShow, "/" + aPath + ": (.*)").Last().Groups[1].Value.Trim();
        }

        class Unit { public string Type; public int Id, Level; public Vector3 Position; }

        /// <summary>The heroes ("hero") or network skeletons ("skeleton") in what units printed.</summary>
        static List<Unit> Units(string aAnswer, string aKind)
        {
            var pattern = new Regex("^  " + aKind + @" (\w+) (?:team \d|id (\d+)) level (\d+) .* at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)", RegexOptions.Multiline);
            return pattern.Matches(aAnswer).Select(m => new Unit
            {
                Type = m.Groups[1].Value, Id = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0, Level = int.Parse(m.Groups[3].Value),
                Position = new Vector3(float.Parse(m.Groups[4].Value), float.Parse(m.Groups[5].Value), float.Parse(m.Groups[6].Value))
            }).ToList();
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// PhotonNetwork is static: the scene goes first (so nothing reconnects), then the connection, with frames
        /// until it is closed; then the programs this test started.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            foreach (var child in _children) child.Dispose();
        }
    }

    /// <summary>A program the test starts (the server stand-in, or the host), its output kept, commands sent on its input.</summary>
    sealed class Child : IDisposable
    {
        readonly Process _process;
        readonly List<string> _lines = new List<string>();

        public Child(string aDll, string aArguments, (string, string)[] aSettings)
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + aDll + "\" " + aArguments)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            foreach (var (name, value) in aSettings) info.Environment[name] = value;
            _process = Process.Start(info);
            _process.OutputDataReceived += (aSender, aLine) => { if (aLine.Data != null) lock (_lines) _lines.Add(aLine.Data); };
            _process.BeginOutputReadLine();
        }

        public int Count { get { lock (_lines) return _lines.Count; } }

        public string Output(int aFrom = 0)
        {
            lock (_lines) return string.Join("\n", _lines.Skip(aFrom));
        }

        public void Send(string aCommands)
        {
            _process.StandardInput.WriteLine(aCommands);
            _process.StandardInput.Flush();
        }

        /// <summary>The end of its input stops the host; what is still running then is killed.</summary>
        public void Dispose()
        {
            try { _process.StandardInput.Close(); } catch (IOException) { }
            if (!_process.WaitForExit(2000)) _process.Kill(true);
            _process.WaitForExit(2000);
            _process.Dispose();
        }
    }
}
