/*
 * Turns text commands into input for the engine and prints what is on screen. Run parses one line
 * and hands it to a click, a mouse state, a text entry, a scene load, a wait or a printout, then
 * advances one frame after each command that acts on the game. Frame paces itself to 60 a second
 * only when built for real time; otherwise frames run back to back with the same fixed step. Show
 * and Units write the enabled texts and each hero, creep, skeleton and chest, with its world and
 * screen position, to the writer given at construction.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's input and the printed screen: one command a line. The host program feeds it standard input, the
    /// tests feed it the same commands.
    /// </summary>
    public class CommandReader
    {
        /// <summary>
        /// The fixed step handed to Engine.Step each frame, whatever time really passed; Wait also
        /// turns seconds into frame counts with it.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        readonly TextWriter _output;
        readonly bool _realTime;
        /// <summary>
        /// Deadline of the next real-time frame; it starts at construction time, so the first Frame
        /// does not sleep.
        /// </summary>
        DateTime _nextFrame = DateTime.UtcNow;

        public CommandReader(TextWriter aOutput, bool aRealTime)
        {
            _output = aOutput;
            _realTime = aRealTime;
        }

        /// <summary>One frame; in real time it first waits for the frame's turn, 60 a second.</summary>
        public void Frame()
        {
            if (_realTime)
            {
                // Ahead of the deadline it sleeps to it and sets the next one FrameTime later;
                // behind it (a slow frame or command), the next deadline counts from now, so
                // missed frames are not run in a burst. Example: deadline passed 10 ms ago, so no
                // sleep and the next deadline is now plus about 16.7 ms.
                var wait = _nextFrame - DateTime.UtcNow;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
                _nextFrame = (wait > TimeSpan.Zero ? _nextFrame : DateTime.UtcNow).AddSeconds(FrameTime);
            }
            Engine.Step(FrameTime);
        }

        public void Wait(float aSeconds)
        {
            // Frame count is seconds times 60, rounded: "wait 1" runs 60 frames, "wait 0.01" runs
            // 1 (0.6 rounds up), "wait 0.005" runs none.
            for (int i = 0; i < Math.Round(aSeconds / FrameTime); i++) Frame();
        }

        /// <summary>Runs one command; false when it is quit.</summary>
        public bool Run(string aLine)
        {
            string line = aLine.Trim();
            // Blank lines and lines starting with # do nothing and run no frame.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // A command missing its argument, such as "click" alone, throws
            // IndexOutOfRangeException out of Run.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Wait has already run its frames, so this returns without the extra frame at
                    // the end.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return true;
                case "click":
                    Click(words[1]);
                    break;
                case "mouse":
                    // Any first word other than "up" means the button is held, e.g. "mouse down
                    // 100 200".
                    Input.SetMouse(words[1] != "up", float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    break;
                case "type":
                    var field = Find(words[1])?.GetComponent<Text>();
                    if (field == null) _output.WriteLine("no text at " + words[1]);
                    else field.text = line.Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? "";
                    break;
                case "show":
                    Show();
                    return true;
                case "units":
                    Units();
                    return true;
                case "scene":
                    SceneManager.LoadScene(words[1]);
                    break;
                default:
                    _output.WriteLine("unknown command: " + words[0]);
                    return true;
            }
            // Only click, mouse, type and scene reach here, so their effects get one frame to take
            // hold before the next command.
            Frame();
            return true;
        }

        /// <summary>
        /// Missing and inactive objects both come back null, so commands report them instead of
        /// acting on hidden objects.
        /// </summary>
        static GameObject Find(string aPath)
        {
            var go = GameObject.Find(aPath);
            return go != null && go.activeInHierarchy ? go : null;
        }

        void Click(string aPath)
        {
            var go = Find(aPath);
            if (go == null) { _output.WriteLine("nothing active at " + aPath); return; }
            // The event's position is the object's world position projected through the main
            // camera, or zero when there is none.
            var data = new PointerEventData { position = Camera.main == null ? Vector2.zero : (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) };
            // Each event as the event system sends it: what a handler throws is logged.
            foreach (var h in go.GetComponents<IPointerDownHandler>()) Engine.Guard(() => h.OnPointerDown(data));
            // Down, then up, then the Button's onClick, the order of a real tap; each runs under
            // Engine.Guard, so one failing handler does not stop the rest.
            foreach (var h in go.GetComponents<IPointerUpHandler>()) Engine.Guard(() => h.OnPointerUp(data));
            Engine.Guard(() => go.GetComponent<Button>()?.onClick.Invoke());
        }

        /// <summary>
        /// Slash path from the root, e.g. "Canvas/Shop/Panel"; Show prints these so they can be fed
        /// back to click and type.
        /// </summary>
        public static string PathOf(Transform aTransform)
        {
            return aTransform.parent == null ? aTransform.name : PathOf(aTransform.parent) + "/" + aTransform.name;
        }

        void Show()
        {
            _output.WriteLine("scene " + SceneManager.GetActiveScene().name);
            // Newlines are escaped and carriage returns dropped so each text stays on one printed
            // line.
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled))
                _output.WriteLine("  " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n").Replace("\r", ""));
        }

        void Units()
        {
            // Health prints with at most one decimal in invariant culture; creeps are always
            // reported as team 1.
            foreach (var h in UnityEngine.Object.FindObjectsOfType<Hero>())
                Unit("hero " + h.HeroType, "team " + h.Team + " level " + h.Level + " health " + h.RoundHealth.ToString("0.#", CultureInfo.InvariantCulture) + (h.isDead ? " dead" : ""), h.transform);
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Creep>())
                Unit("creep " + c.CreatureType, "team 1 level " + c.Level + " health " + c.Health.ToString("0.#", CultureInfo.InvariantCulture) + (c.isDead ? " dead" : ""), c.transform);
            foreach (var s in UnityEngine.Object.FindObjectsOfType<NetworkSkeletton>())
                Unit("skeleton " + s.HeroType, "id " + s.ID + " level " + s.Level + " max health " + s.MaxHealth.ToString("0.#", CultureInfo.InvariantCulture) + (s.isDead ? " dead" : ""), s.transform);
            foreach (var c in UnityEngine.Object.FindObjectsOfType<ChestObject>())
                Unit("chest", "", c.transform);
        }

        void Unit(string aWhat, string aState, Transform aTransform)
        {
            // Without a main camera the screen part is left out; otherwise it is rounded to whole
            // pixels.
            string screen = Camera.main == null ? "" : " screen " + Round(Camera.main.WorldToScreenPoint(aTransform.position));
            _output.WriteLine("  " + aWhat + " " + aState + " at " + aTransform.position.ToString("F2") + screen);
        }

        static string Round(Vector3 aPoint)
        {
            return Mathf.RoundToInt(aPoint.x) + " " + Mathf.RoundToInt(aPoint.y);
        }
    }
}
