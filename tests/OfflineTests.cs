using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that need no server, through the scenes as the player builds them: with no Cloud the
    /// connection test fails and the game goes to offline mode and home.
    /// </summary>
    public class OfflineTests
    {
        static PlayerRun Home()
        {
            var run = new PlayerRun();
            Assert.Contains("OFFLINE MODE", run.WaitFor("practiceButton"));
            return run;
        }

        [Fact]
        public void PracticeGameAgainstTheEasyComputerPlaysToItsEnd()
        {
            PlayerRun run = Home();
            run.Do("click practiceButton");
            run.Do("click editButton");
            Assert.Contains("computerTypeView: Easy", run.Do("click leftButton"));
            Assert.Contains("player2Name: EasyAI", run.Do("click confirmButton"));
            string screen = run.Do("click startButton");
            Assert.Contains("== Game ==", screen);
            for (int turn = 0; turn < 200 && !screen.Contains("GameOverText"); turn++)
            {
                screen = run.Do("wait 0.5");
                Match turnLine = Regex.Match(screen, "turn: (\\w+), you are (\\w+)");
                if (turnLine.Groups[1].Value == turnLine.Groups[2].Value && screen.Contains("paperIcon"))
                {
                    string top = screen.Split('\n').First(line => line.StartsWith("board:")) ;
                    string topRow = screen.Split('\n').SkipWhile(line => !line.StartsWith("board:")).Skip(1).First();
                    int column = Enumerable.Range(0, 6).First(x => topRow.Length <= 9 + 9 * x || topRow[9 + 9 * x] == '.');
                    screen = run.Do("drop " + column);
                }
            }
            Assert.Matches("GameOverText: (VICTORY|DEFEAT|DRAW)", screen);
            Assert.Contains("== PostMatch ==", run.Do("click ReturnToStartButton"));
            Assert.Contains("== MainMenu ==", run.Do("click nextSceneButton"));
            Assert.DoesNotMatch("Exception[:\\s]", run.Log);
        }
    }
}
