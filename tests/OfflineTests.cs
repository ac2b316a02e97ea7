/*
 * Drives the player through its offline scenes with text commands, then checks the printed
 * screens, Player.log and the save file. Home builds a fresh PlayerRun with the server setting
 * pointed at a port from CloudFixture.FreePort, so the game falls back to offline mode, and waits
 * for the home screen. Practice goes on from Home through the setup screens into a game against
 * the easy computer. MyTurn and Hand read the turn line and the hand line back out of a printed
 * screen. Each test owns its run and data folder, except the collection test, which reopens its
 * folder in a second run.
 */
using System.IO;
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
        static PlayerRun Home(string dataPath = null)
        {
            // The variable is set before the PlayerRun is built so the new load context sees it.
            // Environment variables are process-wide, so later runs in this process keep this
            // value until a test sets it again.
            System.Environment.SetEnvironmentVariable("JELLY_PHOTON_SERVER", "127.0.0.1:" + CloudFixture.FreePort());
            var run = new PlayerRun(dataPath);
            // WaitFor stops after 20 seconds of game time and returns the last screen, so a game
            // that never reaches home fails here on the missing banner instead of hanging.
            Assert.Contains("OFFLINE MODE", run.WaitFor("practiceButton"));
            return run;
        }

        /// <summary>
        /// A practice game in its own scene, the player's turn come: against the easy computer.
        /// </summary>
        static PlayerRun Practice()
        {
            PlayerRun run = Home();
            run.Do("click practiceButton");
            run.Do("click editButton");
            // Each setup step asserts its own screen, so a change in the setup menus fails at the
            // step that changed.
            Assert.Contains("computerTypeView: Easy", run.Do("click leftButton"));
            Assert.Contains("player2Name: EasyAI", run.Do("click confirmButton"));
            Assert.Contains("== Game ==", run.Do("click startButton"));
            return run;
        }

        [Fact]
        public void PracticeGameAgainstTheEasyComputerPlaysToItsEnd()
        {
            PlayerRun run = Practice();
            // PlayToTheEnd also stops after 400 half-second waits with no result, so this match
            // catches a game that never ended.
            Assert.Matches("GameOverText: (VICTORY|DEFEAT|DRAW)", run.PlayToTheEnd());
            Assert.Contains("== PostMatch ==", run.Do("click ReturnToStartButton"));
            run.Do("click nextSceneButton");
            Assert.Contains("practiceButton", run.WaitFor("practiceButton", 5));
            // Debug empties Player.log at its first write in each run, so only this run's
            // exception text can match.
            Assert.DoesNotMatch("Exception[:\\s]", run.Log);
        }

        [Fact]
        public void ConcedeIsALoss()
        {
            PlayerRun run = Practice();
            run.Do("click gameOptionsButton");
            Assert.Contains("characterRenderer: Avatar1", run.Do("click concedeButton"));
            Assert.Contains("== MainMenu ==", run.Do("click nextSceneButton"));
        }

        [Fact]
        public void CollectionSwapIsSavedOnBack()
        {
            PlayerRun run = Home();
            Assert.Contains("slot4: PushLeft (spare)", run.Do("click collectionButton"));
            // The drag swaps the two stones, as the next two asserts show: PushLeft moves into
            // slot0 and AxeLeft goes out to slot4.
            string screen = run.Do("drag slot0 slot4");
            Assert.Contains("slot0: PushLeft (loadout)", screen);
            Assert.Contains("slot4: AxeLeft (spare)", screen);
            Assert.Contains("loadoutSwipeView: Loadout 2", run.Do("click rightButton"));
            Assert.Contains("slot0: PushLeft (loadout)", run.Do("click leftButton"));
            run.Do("click editNameButton");
            run.Do("click backButton");
            // The save file is read as text, so this check depends on the exact serialized form of
            // stoneLoadout, with 5 now first.
            Assert.Contains("\"stoneLoadout\":[5,2,3,4]", File.ReadAllText(Path.Combine(run.DataPath, "save.jly")));
            // A second run on the same folder starts the game's statics over, so the swap must
            // come back from save.jly, not from memory.
            Assert.Contains("slot0: PushLeft (loadout)", Home(run.DataPath).Do("click collectionButton"));
        }

        [Fact]
        public void MessengerShowsEachLogChannelAndItsChat()
        {
            PlayerRun run = Home();
            string screen = run.Do("click messengerButton");
            foreach (string channel in new[] { "Error", "Launcher", "Facebook", "Firebase", "Storage", "StateMachine", "GameDirector", "ComputerAI" }) Assert.Contains(channel + "#LOGD", screen);
            // Counts the friendButton(Clone) entries printed before the Storage channel's name and
            // subtracts one for a zero-based index; if four channels come before Storage and each
            // button prints before its name, the count is 5 and the index is 4.
            int storage = Regex.Matches(screen.Substring(0, screen.IndexOf("Storage#LOGD")), "friendButton\\(Clone\\)").Count - 1;
            Assert.Contains("Storage#LOGD:</color>\n    Ready.", run.Do("click friendButton(Clone)[" + storage + "]"));
        }

        [Fact]
        public void ExitMenuQuits()
        {
            PlayerRun run = Home();
            run.Do("click exitButton");
            run.Do("click quitButton");
            Assert.True(run.HasQuit);
        }

        [Fact]
        public void PowerButtonAnswersOnlyOnThePlayersTurnAndItsStoneLeavesTheHand()
        {
            PlayerRun run = Practice();
            string screen = MyTurn(run);
            // If button 0 carries no stone in brackets, one plain stone goes into column 0 and the
            // screen of the player's next turn is used instead.
            if (!screen.Contains("applyPowerButton0 (")) screen = MyTurn(run, run.Do("drop 0"));
            string stone = Regex.Match(screen, "applyPowerButton0 \\((\\w+)\\)").Groups[1].Value;
            // The drop ends the player's turn, so the click that follows comes on the computer's
            // turn and must leave the button's stone in place.
            run.Do("drop 1");
            Assert.Contains("applyPowerButton0 (" + stone + ")", run.Do("click applyPowerButton0"));
            screen = MyTurn(run);
            screen = run.Do("click applyPowerButton0");
            Assert.DoesNotContain("applyPowerButton0 (" + stone + ")", screen);
            Assert.Contains("paperIcon: " + stone, screen);
            // Hand matches only from "hand: " to the end of that line, so the counts come from the
            // player's hand alone, for example two of the stone before the drop and one after.
            int held = Regex.Matches(Hand(screen), stone).Count;
            Assert.Equal(held - 1, Regex.Matches(Hand(run.Do("drop 2")), stone).Count);
        }

        [Fact]
        public void EasyComputerPlaysTheSpecialStonesItDraws()
        {
            PlayerRun run = Practice();
            var held = new System.Collections.Generic.List<int>();
            string screen = string.Empty;
            for (int move = 0; move < 8 && !screen.Contains("GameOverText"); move++)
            {
                screen = MyTurn(run);
                held.Add(int.Parse(Regex.Match(screen, "opponent: (\\d+) in hand").Groups[1].Value));
                // move % 3 * 2 gives columns 0, 2, 4, 0, 2, 4, 0, 2, at most three of the player's
                // stones per column on the five-row board.
                screen = run.Do("drop " + move % 3 * 2);
            }
            // The test passes if any count is smaller than the one before it. For counts 3, 3, 2,
            // the pair (3, 2) holds.
            Assert.Contains(held.Zip(held.Skip(1)), pair => pair.Second < pair.First);
        }

        static string MyTurn(PlayerRun run, string screen = "")
        {
            // The \1 backreference needs the same word on both sides of "you are". The loop ends
            // on the player's turn with the paper icon shown, or after 100 waits (50 s of game
            // time). The passed screen is tested first, so a caller can hand over one it already
            // has.
            for (int i = 0; i < 100 && !(Regex.IsMatch(screen, "turn: (\\w+), you are \\1") && screen.Contains("paperIcon")); i++) screen = run.Do("wait 0.5");
            return screen;
        }

        static string Hand(string screen)
        {
            return Regex.Match(screen, "hand: .*").Value;
        }
    }
}
