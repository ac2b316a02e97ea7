/*
 * Drives end-to-end quick-play games by sending text commands to player runs through Do and
 * checking the screen text each command returns. Pair and the Home calls set up the runs. Until
 * moves both runs forward in turns of 0.2 seconds, so their frames interleave. Column reads one
 * board column out of a screen. The constructor copies the fixture's database URL into the
 * environment before a test calls Home.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.CloudFixture;

namespace Tests
{
    /// <summary>
    /// Quick play between two players of this machine, each a run of the player with its own data
    /// folder and account, through the Photon relay of the Cloud; their frames take turns.
    /// </summary>
    public class QuickPlayTests : IClassFixture<CloudFixture>
    {
        public QuickPlayTests(CloudFixture cloud)
        {
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", cloud.DatabaseUrl);
        }

        /// <summary>
        /// Lets both players run until each screen holds its text.
        /// </summary>
        static (string, string) Until(PlayerRun a, string aText, PlayerRun b, string bText)
        {
            string aScreen = a.Do("show"), bScreen = b.Do("show");
            // The loop runs at most 150 rounds of 0.2 seconds, so each run waits up to about 30
            // seconds. It ends early once both texts are present.
            for (int i = 0; i < 150 && !(aScreen.Contains(aText) && bScreen.Contains(bText)); i++)
            {
                aScreen = a.Do("wait 0.2");
                bScreen = b.Do("wait 0.2");
            }
            // On failure the message holds both last screens, Ann's or white's first.
            Assert.True(aScreen.Contains(aText) && bScreen.Contains(bText), aScreen + bScreen);
            return (aScreen, bScreen);
        }

        /// <summary>
        /// Ann connects first and waits in a room of her own; Bob joins it, and both load the Game.
        /// Returns them white first.
        /// </summary>
        static (PlayerRun white, PlayerRun black) Pair()
        {
            PlayerRun ann = Home(out _, "Ann"), bob = Home(out _, "Bob");
            ann.Do("click connectButton");
            // Ann waits a second after connecting, before Bob connects.
            ann.Do("wait 1");
            bob.Do("click connectButton");
            var (annScreen, bobScreen) = Until(ann, "opponentBanner/name: Bob", bob, "opponentBanner/name: Ann");
            // Exactly one of the two screens must say "you are white". The line after relies on
            // this to order the pair.
            Assert.NotEqual(annScreen.Contains("you are white"), bobScreen.Contains("you are white"));
            return annScreen.Contains("you are white") ? (ann, bob) : (bob, ann);
        }

        static string Column(string screen, int x)
        {
            // Each board row holds a column's character at index 9 + 9 * x, for example 9 for x =
            // 0 and 18 for x = 1. The result has one character per row, in the order Board returns
            // the rows.
            return string.Concat(PlayerRun.Board(screen).Select(row => row[9 + 9 * x]));
        }

        [Fact]
        public void AGameAcrossTwoPlayersShowsMovesDrawsTimeOutsAndEndsOnBoth()
        {
            var (white, black) = Pair();
            Until(white, "paperIcon", black, "you are black");
            white.Do("wait 0.5");
            white.Do("drop 0");
            var (whiteScreen, blackScreen) = Until(white, "opponent: 1 in hand", black, "opponent: 1 in hand");
            Until(white, "turn: black", black, "paperIcon");
            Assert.Equal("....W", Column(black.Do("show"), 0));
            black.Do("wait 110");
            Until(white, "paperIcon", black, "turn: white");
            foreach (int x in new[] { 0, 1, 0, 1 })
            {
                PlayerRun mover = x == 0 ? white : black, other = x == 0 ? black : white;
                mover.Do("drop " + x);
                Until(mover, "TurnText: ENEMY TURN", other, "paperIcon");
            }
            white.Do("drop 0");
            (whiteScreen, blackScreen) = Until(white, "GameOverText", black, "GameOverText");
            Assert.Contains("GameOverText: VICTORY", whiteScreen);
            Assert.Contains("GameOverText: DEFEAT", blackScreen);
            Assert.Equal(PlayerRun.Board(whiteScreen), PlayerRun.Board(blackScreen));
            // The game must also end up stored, with a record in gameRecords that mentions
            // quickPlay.
            Eventually(white, () => Get("gameRecords").ToString().Contains("\"quickPlay\""));
        }

        [Fact]
        public void AnEmoteShowsOnBothScreens()
        {
            var (white, black) = Pair();
            // The clicking player's own screen shows the emote clone at once. Until then waits for
            // the clone on black's screen.
            Assert.Contains("emoji2(Clone): Emoji2", white.Do("click emoteButton2"));
            Until(white, "emoji2", black, "emoji2(Clone): Emoji2");
        }

        [Fact]
        public void ConcedeDisconnectsAndGoesToPostMatchThenMainMenu()
        {
            var (white, black) = Pair();
            white.Do("click gameOptionsButton");
            white.Do("click concedeButton");
            Assert.Contains("== PostMatch ==", white.WaitFor("PostMatch"));
            white.Do("click nextSceneButton");
            Assert.Contains("practiceButton", white.WaitFor("practiceButton"));
            black.Do("click gameOptionsButton");
            black.Do("click concedeButton");
            black.WaitFor("PostMatch");
            black.Do("click nextSceneButton");
            Assert.Contains("practiceButton", black.WaitFor("practiceButton"));
        }

        [Fact]
        public void TheDisconnectButtonLeavesTheRoomBeforeAGame()
        {
            PlayerRun ann = Home(out _, "Ann"), bob = Home(out _, "Bob");
            ann.Do("click connectButton");
            ann.Do("wait 1");
            // Ann leaves before Bob connects. Both must end at the main menu without being paired.
            ann.Do("click disconnectButton");
            bob.Do("click connectButton");
            var (annScreen, bobScreen) = Until(ann, "practiceButton", bob, "practiceButton");
            Assert.Contains("== MainMenu ==", ann.Do("wait 3"));
            Assert.Contains("== MainMenu ==", bob.Do("wait 3"));
        }

        [Fact]
        public void AFullRoomIsNotJoined()
        {
            var (white, black) = Pair();
            PlayerRun third = Home(out _, "Cid");
            third.Do("click connectButton");
            // Three seconds after connecting, the third player is still at the main menu. White's
            // screen still shows an opponent banner.
            Assert.Contains("== MainMenu ==", third.Do("wait 3"));
            Assert.Contains("opponentBanner/name: ", white.Do("show"));
        }
    }
}
