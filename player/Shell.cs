// The player's part of the host: registers the scenes, loads MainMenu, steps the frames and carries
// out the commands that README.md lists, printing the screen once the frame has settled.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Commands that act give back either one error line or, after SettleTime of game, the printed
    /// screen. Wait and show print with no extra settling, and an unknown or malformed command gets
    /// the help line.
    /// </summary>
    public sealed class Shell
    {
        const float FrameTime = 1f / 60;
        /// <summary>
        /// Game time run after each acting command before printing; in test mode that is 0.25 /
        /// (1/60), about 15 frames.
        /// </summary>
        const float SettleTime = 0.25f;
        readonly bool isRealTime;
        readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// Clock time in seconds of the last real-time step. It starts at 0, so the first step's
        /// delta counts from when the clock started.
        /// </summary>
        double lastFrame;

        /// <summary>
        /// In real time the frames are paced at 60 a second; otherwise (tests) each frame is 1/60 s of
        /// game time and follows the last at once.
        /// </summary>
        public Shell(bool isRealTime = true)
        {
            this.isRealTime = isRealTime;
            // Set only when missing, so a value given by the environment wins; RestDao.GetRootUrl
            // reads the same variable.
            if (Environment.GetEnvironmentVariable("JELLY_DATABASE_URL") == null)
            {
                Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", "http://127.0.0.1:9000/");
            }
            // Scenes must be registered before MainMenu is loaded, and one step runs before the
            // constructor returns.
            Scenes.Register();
            SceneManager.LoadScene(S.Scene.MainMenu);
            Frame();
        }

        public bool HasQuit => Host.HasQuit;

        public void Frame()
        {
            if (!isRealTime)
            {
                // A moment for the servers and the worker threads to answer.
                Thread.Sleep(1);
                Host.Step(FrameTime);
                return;
            }
            // Sleeps out the rest of the 1/60 s: with lastFrame 1.000 and now 1.010 the wait is
            // about 0.0067 s. A late frame does not sleep, and its step gets the longer real
            // delta.
            double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            Host.Step((float)(now - lastFrame));
            lastFrame = now;
        }

        /// <summary>
        /// Lets the game run for a number of seconds.
        /// </summary>
        public void Run(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            // Real time stops at the clock's end mark. Test mode counts frames instead, so wait 2
            // runs about 120 steps back to back. Either way the loop ends early once the game has
            // quit.
            for (int frame = 0; !HasQuit && (isRealTime ? clock.Elapsed.TotalSeconds < end : frame < seconds / FrameTime); frame++) Frame();
        }

        public string Execute(string line)
        {
            // Splits into at most three parts, so the text for type keeps its spaces: "type name
            // hello world" gives type, name and "hello world"; type with no text empties the
            // field.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            string error;
            switch (words[0])
            {
                case "click" when words.Length == 2:
                    error = Click(words[1]);
                    break;
                case "type" when words.Length >= 2:
                    error = Type(words[1], words.Length == 3 ? words[2] : string.Empty);
                    break;
                case "drop" when words.Length == 2:
                    error = Drop(words[1]);
                    break;
                case "drag" when words.Length == 3:
                    error = Drag(words[1], words[2]);
                    break;
                // Invariant culture, so "0.5" parses in any locale; a number that fails to parse
                // falls through to the help line.
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Run(seconds);
                    return Display.Print();
                case "show":
                    return Display.Print();
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "commands: click NAME, type NAME TEXT, drop N, drag NAME TARGET, wait SECONDS, show, quit\n";
            }
            // A failed command leaves the game unstepped and prints no screen.
            if (error != null) return error + "\n";
            Run(SettleTime);
            return Display.Print();
        }

        string Click(string name)
        {
            GameObject target = Find(name);
            if (target == null) return "no active object named " + name;
            Vector2 position = target.transform.position;
            // Down, Up, then Click, all at the object's world position, in the order of a real
            // press.
            Host.Pointer(target, PointerEvent.Down, position);
            Host.Pointer(target, PointerEvent.Up, position);
            Host.Pointer(target, PointerEvent.Click, position);
            return null;
        }

        string Type(string name, string text)
        {
            var field = Find(name)?.GetComponent<UnityEngine.UI.InputField>();
            if (field == null) return "no active input field named " + name;
            field.text = text;
            return null;
        }

        string Drop(string column)
        {
            BoardDragHandler board = Host.Components<BoardDragHandler>().FirstOrDefault();
            if (board == null) return "no board here";
            if (!int.TryParse(column, out int x) || x < 0 || x >= Slots.Columns) return "columns are 0 to " + (Slots.Columns - 1);
            var corners = new Vector3[4];
            ((RectTransform)board.transform).GetWorldCorners(corners);
            // GetWorldCorners gives bottom-left first and top-right third, so this is the middle
            // of column x, halfway up. For example, a board from 0 to 600 with 6 columns puts
            // column 2 at 0 + 600 × 2.5 / 6 = 250.
            var position = new Vector2(corners[0].x + (corners[2].x - corners[0].x) * (x + 0.5f) / Slots.Columns, (corners[0].y + corners[2].y) / 2);
            // Down, Drag and Up all land on the same point with no frame between them.
            Host.Pointer(board.gameObject, PointerEvent.Down, position);
            Host.Pointer(board.gameObject, PointerEvent.Drag, position);
            Host.Pointer(board.gameObject, PointerEvent.Up, position);
            return null;
        }

        /// <summary>
        /// Drags what is under NAME (the object itself, or the topmost draggable object there) onto
        /// the position of TARGET.
        /// </summary>
        string Drag(string name, string targetName)
        {
            GameObject source = Find(name), target = Find(targetName);
            if (source == null || target == null) return "no active object named " + (source == null ? name : targetName);
            Vector2 from = source.transform.position, to = target.transform.position;
            // Picks the last entry of Host.Objects that is active, has an IDragHandler, and is
            // either the source or covers the source's position; if there is none, it uses the
            // source itself.
            GameObject dragged = Host.Objects.LastOrDefault(go => go.activeInHierarchy && go.GetComponent<IDragHandler>() != null && (go == source || Contains(go, from))) ?? source;
            Host.Pointer(dragged, PointerEvent.BeginDrag, from);
            // One frame passes after the begin and after the move, so each stage is handled in its
            // own step.
            Frame();
            Host.Pointer(dragged, PointerEvent.Drag, to);
            Frame();
            Host.Pointer(dragged, PointerEvent.EndDrag, to);
            return null;
        }

        static bool Contains(GameObject go, Vector2 point)
        {
            // The object must have a RectTransform, or the cast throws; the test is a box of
            // sizeDelta centred on its position.
            var rect = (RectTransform)go.transform;
            Vector3 center = rect.position;
            return Math.Abs(point.x - center.x) <= rect.sizeDelta.x / 2 && Math.Abs(point.y - center.y) <= rect.sizeDelta.y / 2;
        }

        /// <summary>
        /// The active object with that name or path end ("MatchInfoMenu/backButton"); "name[i]" picks
        /// the i-th of several, as the screen numbers them.
        /// </summary>
        static GameObject Find(string name)
        {
            int index = 0;
            // "cell[2]" becomes name cell and index 2; without brackets the index stays 0.
            Match numbered = Regex.Match(name, @"^(.*)\[(\d+)\]$");
            if (numbered.Success)
            {
                name = numbered.Groups[1].Value;
                index = int.Parse(numbered.Groups[2].Value);
            }
            // The index counts only active matches, in Host.Objects order, and one past the last
            // gives null. The slash keeps "Button" from matching "backButton".
            return Host.Objects.Where(go => go.activeInHierarchy && (go.name == name || Path(go).EndsWith("/" + name))).Skip(index).FirstOrDefault();
        }

        static string Path(GameObject go)
        {
            return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        }
    }
}
