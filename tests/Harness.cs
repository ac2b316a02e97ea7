using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Runtime.Loader;
using System.Text.RegularExpressions;

namespace Tests
{
    /// <summary>
    /// One run of the player, in its own load context: fresh copies of the game, the stand-ins and
    /// the player, so the game's statics start anew as in a new process. Frames follow each other at
    /// once, 1/60 s of game time each.
    /// </summary>
    public sealed class PlayerRun
    {
        readonly object shell;
        readonly MethodInfo execute;

        public PlayerRun(string dataPath = null)
        {
            DataPath = dataPath ?? NewFolder();
            Environment.SetEnvironmentVariable("JELLY_DATA_PATH", DataPath);
            Assembly player = new IsolatedContext().LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            Type shellType = player.GetType("Player.Shell");
            shell = Activator.CreateInstance(shellType, new object[] { false });
            execute = shellType.GetMethod("Execute");
        }

        public string DataPath { get; }

        public string Log => File.ReadAllText(Path.Combine(DataPath, "Player.log"));

        public bool HasQuit => (bool)shell.GetType().GetProperty("HasQuit").GetValue(shell);

        public string Do(string command)
        {
            return (string)execute.Invoke(shell, new object[] { command });
        }

        /// <summary>
        /// Waits until the screen holds the text, up to a limit of game time.
        /// </summary>
        public string WaitFor(string text, float seconds = 20)
        {
            string screen = Do("show");
            for (float waited = 0; !screen.Contains(text) && waited < seconds; waited += 0.5f) screen = Do("wait 0.5");
            return screen;
        }

        /// <summary>
        /// Plays plain stones, each in the leftmost column with room, until the game is over.
        /// </summary>
        public string PlayToTheEnd()
        {
            string screen = Do("show");
            for (int step = 0; step < 400 && !screen.Contains("GameOverText"); step++)
            {
                screen = Do("wait 0.5");
                Match turn = Regex.Match(screen, "turn: (\\w+), you are (\\w+)");
                if (turn.Groups[1].Value == turn.Groups[2].Value && screen.Contains("paperIcon"))
                {
                    string topRow = Board(screen)[0];
                    screen = Do("drop " + Enumerable.Range(0, 6).First(x => topRow.Length <= 9 + 9 * x || topRow[9 + 9 * x] == '.'));
                }
            }
            return screen;
        }

        /// <summary>
        /// The board's five rows, top first, as the screen prints them.
        /// </summary>
        public static string[] Board(string screen)
        {
            return screen.Split('\n').SkipWhile(line => !line.StartsWith("board:")).Skip(1).Take(5).ToArray();
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "jelly-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        sealed class IsolatedContext : AssemblyLoadContext
        {
            public IsolatedContext() : base(isCollectible: true) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return (name.Name == "Player" || name.Name == "Jelly" || name.Name == "Stubs") && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
