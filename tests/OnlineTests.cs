/*
 * Runs the player against the Cloud fixture, which xUnit builds once for the class and passes to
 * each test's constructor. The constructor points JELLY_DATABASE_URL at the fixture before any
 * PlayerRun exists, and tests that cut the link point it at a port from FreePort instead. The
 * helpers imported from CloudFixture through using static make accounts, names and signed-in runs,
 * and they read and write database paths directly. A test can therefore seed data, drive the
 * screens, and then wait with Eventually until the player's writes appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Firebase.Auth;
using Newtonsoft.Json.Linq;
using Xunit;

using static Tests.CloudFixture;

namespace Tests
{
    /// <summary>
    /// The online jobs, through the player's scenes with the Cloud started on free ports.
    /// </summary>
    public class OnlineTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture cloud;

        public OnlineTests(CloudFixture cloud)
        {
            this.cloud = cloud;
            // xUnit builds a new instance for each test, so this resets the process-wide URL after
            // any test that moved it.
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", cloud.DatabaseUrl);
        }

        /// <summary>
        /// Returns the home screen, or, after 20 s of game time, whatever screen came last, so
        /// callers assert on the name it shows.
        /// </summary>
        static string Nickname(PlayerRun run, string nickname)
        {
            run.Do("type nicknameInput " + nickname);
            run.Do("click okButton");
            return run.WaitFor("practiceButton");
        }

        [Fact]
        public void CreateAccountChecksItsFieldsThenVerifiesAndAsksForANickname()
        {
            string used = NewEmail();
            Account(used);
            var run = new PlayerRun();
            // No OFFLINE banner here shows that the player reached the fixture and did not fall
            // back.
            Assert.DoesNotContain("OFFLINE", run.WaitFor("createAccountButton"));
            run.Do("click createAccountButton");
            // The first three messages appear in the screen that the click itself returns, so the
            // form checks them before any request. The duplicate-address error needs WaitFor.
            run.Do("type emailInput abc");
            Assert.Contains("statusText: Email is invalid.", run.Do("click okButton"));
            run.Do("type emailInput " + used);
            run.Do("type passwordInput short");
            Assert.Contains("statusText: Password must be at least six characters.", run.Do("click okButton"));
            run.Do("type passwordInput secret1");
            run.Do("type passwordConfirmInput secret2");
            Assert.Contains("statusText: Passwords don't match.", run.Do("click okButton"));
            run.Do("type passwordConfirmInput secret1");
            run.Do("click okButton");
            Assert.Contains("already in use", run.WaitFor("already in use"));
            // A fresh address with matching six-character passwords passes every check, so the
            // flow moves on to verifying and then to the nickname prompt.
            run.Do("type emailInput " + NewEmail());
            Assert.Contains("verifyingText", run.Do("click okButton"));
            Assert.Contains("nicknameInput", run.WaitFor("nicknameInput"));
        }

        [Fact]
        public void NicknameGetsAJellyTagAndAChangeFreesTheOldOne()
        {
            string email = NewEmail(), uid = Account(email), first = NewNickname(), second = NewNickname();
            PlayerRun run = Stored(email);
            run.WaitFor("nicknameInput");
            // A two-letter name is refused on the screen the click returns.
            run.Do("type nicknameInput Al");
            Assert.Contains("statusText: Nickname is invalid.", run.Do("click okButton"));
            Assert.Contains("nameText: " + first, Nickname(run, first));
            // The user record is written in the background, so Eventually waits until users/uid is
            // an object before its fields are read.
            Eventually(run, () => CloudFixture.Get("users/" + uid).Type == JTokenType.Object);
            string numberId = (string)CloudFixture.Get("users/" + uid)["numberId"];
            // With a free name, the number is four digits, for example 0042. The tag lives at
            // jellyTags, then the lower-cased nickname, then the number, and it holds the uid.
            Assert.Matches("^\\d{4}$", numberId);
            Assert.Equal(uid, (string)CloudFixture.Get("jellyTags/" + first.ToLower() + "/" + numberId));
            run.Do("click optionsButton");
            run.Do("click changeNameButton");
            Assert.Contains("nameText: " + second, Nickname(run, second));
            // The old name's whole node must be gone and the user's nickname updated; one wait
            // checks both.
            Eventually(run, () => CloudFixture.Get("jellyTags/" + first.ToLower()).Type == JTokenType.Null && (string)CloudFixture.Get("users/" + uid)["nickname"] == second);
            Assert.Equal(uid, (string)CloudFixture.Get("jellyTags/" + second.ToLower() + "/" + CloudFixture.Get("users/" + uid)["numberId"]));
        }

        [Fact]
        public void StoredCredentialsSignInByThemselvesAndSavedLoadoutsAreReadBack()
        {
            // Home here is CloudFixture's, which gives a signed-in run at the home screen together
            // with the user id.
            PlayerRun run = Home(out string uid);
            run.Do("click collectionButton");
            run.Do("drag slot1 slot7");
            run.Do("click backButton");
            // The database keeps the first loadout as a comma list, so the stone from slot7 shows
            // up as the 8 in second place.
            Eventually(run, () => (string)CloudFixture.Get("users/" + uid + "/loadouts/0/loadout") == "1,8,3,4");
            // The second run on the same folder must sign in from stored data with no typing and
            // read the loadout back.
            var again = new PlayerRun(run.DataPath);
            Assert.Contains("nameText: Ann", again.WaitFor("practiceButton"));
            Assert.Contains("slot1: Shield (loadout)", again.Do("click collectionButton"));
        }

        [Fact]
        public void SignInWithEmailShowsAWrongPasswordSendsAResetAndVerifiesAnUnverifiedAccount()
        {
            string email = NewEmail();
            Account(email, false);
            var run = new PlayerRun();
            run.WaitFor("useExistingAccountButton");
            run.Do("click useExistingAccountButton");
            run.Do("type emailInput " + email);
            run.Do("type passwordInput wrong12");
            run.Do("click okButton");
            // wrong12 passes the form's six-character check, so this error comes back from the
            // sign-in request.
            Assert.Contains("password is invalid", run.WaitFor("password is invalid"));
            run.Do("click forgotPasswordButton");
            Assert.Contains("statusText: Password reset email sent to " + email, run.WaitFor("Password reset"));
            run.Do("type passwordInput secret1");
            run.Do("click okButton");
            // The account was made with false, and the run must pass through verifyingText before
            // it reaches the nickname prompt.
            Assert.Contains("verifyingText", run.WaitFor("verifyingText"));
            Assert.Contains("nicknameInput", run.WaitFor("nicknameInput"));
        }

        [Fact]
        public void FacebookLoginSignsInAndAsksANewUserForANickname()
        {
            var run = new PlayerRun();
            run.WaitFor("facebookButton");
            run.Do("click facebookButton");
            Assert.Contains("nicknameInput", run.WaitFor("nicknameInput"));
            string nickname = NewNickname();
            Assert.Contains("nameText: " + nickname, Nickname(run, nickname));
            // Reopening the data folder must lead straight home with the new nickname, with no
            // prompt.
            Assert.Contains("nameText: " + nickname, new PlayerRun(run.DataPath).WaitFor("practiceButton"));
        }

        [Fact]
        public void PracticeRecordIsWatchedNewestFirstAndReplaysToTheSameEnd()
        {
            PlayerRun run = Home(out string uid);
            // The seeded entry is dated 20000101, so it must list after the new game; this checks
            // the newest-first order.
            CloudFixture.Put("watchLists/" + uid + "/myGames/20000101/versusAI/-0000000000000-0000-aaaa", "Old V.S. Game,20000101 - 000000");
            run.Do("click practiceButton");
            run.Do("click editButton");
            run.Do("click leftButton");
            run.Do("click confirmButton");
            run.Do("click startButton");
            // The live game's final board is kept so it can be compared with where the replay
            // ends.
            string[] board = PlayerRun.Board(run.PlayToTheEnd());
            // The wait ends when there are two watch-list entries, the seeded one and the new one,
            // and a game record that names the user.
            Eventually(run, () => CloudFixture.Get("watchLists/" + uid + "/myGames").Count() == 2 && CloudFixture.Get("gameRecords").ToString().Contains(uid));
            // The gameRecords node is shared with the other tests. Single takes the one date whose
            // first versusAI record does not have White as player1, which excludes the record the
            // full-column test seeds, and throws if there are none or several.
            JProperty date = ((JObject)CloudFixture.Get("gameRecords")).Properties().Single(p => p.Value["versusAI"].First.First["player1"]["nickname"].ToString() != "White");
            JToken record = date.Value["versusAI"].First.First;
            // The user may be stored as either player, so both ids are checked.
            Assert.Contains(uid, new[] { (string)record["player1"]["userId"], (string)record["player2"]["userId"] });
            run.Do("click ReturnToStartButton");
            run.Do("click nextSceneButton");
            run.WaitFor("watchButton");
            string screen = run.Do("click watchButton");
            // The label is the two nicknames in either order, then the record's date key.
            Assert.Matches("watchListElement\\(Clone\\)\\[0\\] \\((Ann V.S. EasyAI|EasyAI V.S. Ann) " + date.Name, run.WaitFor("watchListElement"));
            Assert.Contains("watchListElement(Clone)[1] (Old V.S. Game 20000101 - 000000)", run.Do("show"));
            run.Do("click watchListElement(Clone)[0]");
            screen = run.WaitFor("startButton");
            Assert.Contains("opponentIcon0: AxeLeft", screen);
            Assert.DoesNotContain("loadoutSelectSwipeView", screen);
            run.Do("click startButton");
            // The speed click must show x2. The play-pause click that follows must then offer
            // Play, which shows the replay is paused.
            Assert.Contains("ReplaySpeedButton (Speed x2)", run.Do("click ReplaySpeedButton"));
            screen = run.Do("click ReplayPlayPauseButton");
            Assert.Contains("ReplayPlayPauseButton (Play)", screen);
            // Ten seconds of game time while paused must leave the board unchanged.
            Assert.Equal(PlayerRun.Board(screen), PlayerRun.Board(run.Do("wait 10")));
            run.Do("click ReplayPlayPauseButton");
            // Once resumed, with up to 300 s of game time, the replay must end on the same board
            // as the live game.
            Assert.Equal(board, PlayerRun.Board(run.WaitFor("GameOverText", 300)));
        }

        [Fact]
        public void SignOutDeletesStoredDataAndShowsTheExitMenu()
        {
            PlayerRun run = Home(out _);
            run.Do("click optionsButton");
            run.Do("click signOutButton");
            Assert.Contains("quitButton", run.WaitFor("quitButton"));
            // Signing out must also remove user.jly from the data folder.
            Assert.False(File.Exists(Path.Combine(run.DataPath, "user.jly")));
        }

        [Fact]
        public void ATakenJellyTagNumberGivesTheNextFreeOne()
        {
            string email = NewEmail(), uid = Account(email), nickname = NewNickname();
            // Filling all 10000 four-digit numbers, 0000 to 9999, for this name leaves only longer
            // numbers free.
            CloudFixture.Put("jellyTags/" + nickname.ToLower(), Enumerable.Range(0, 10000).ToDictionary(n => n.ToString("D4"), n => "someone"));
            PlayerRun run = Stored(email);
            run.WaitFor("nicknameInput");
            Nickname(run, nickname);
            Eventually(run, () => CloudFixture.Get("users/" + uid).Type == JTokenType.Object);
            string numberId = (string)CloudFixture.Get("users/" + uid)["numberId"];
            Assert.Matches("^\\d{5}$", numberId);
            Assert.Equal(uid, (string)CloudFixture.Get("jellyTags/" + nickname.ToLower() + "/" + numberId));
        }

        [Fact]
        public void ANicknameWithNoFreeNumberAbortsAndSaysSo()
        {
            string email = NewEmail(), nickname = NewNickname();
            Account(email);
            var taken = new JObject();
            // Each format covers 0 to 10999. D4 gives 0000 to 10999, and D5's 10000 to 10999
            // repeat those keys, so they collapse. D5 adds 00000 to 09999 and D6 adds 000000 to
            // 010999, for 11000 + 10000 + 11000 = 32000 keys.
            foreach (string format in new[] { "D4", "D5", "D6" })
            {
                for (int n = 0; n < 11000; n++) taken[n.ToString(format)] = "someone";
            }
            CloudFixture.Put("jellyTags/" + nickname.ToLower(), taken);
            PlayerRun run = Stored(email);
            run.WaitFor("nicknameInput");
            run.Do("type nicknameInput " + nickname);
            run.Do("click okButton");
            string screen = run.WaitFor("Too many users");
            Assert.Contains("statusText: Too many users using this nickname. Please pick a different one.", screen);
            // The node still has exactly its seeded keys, so the aborted attempt wrote no number
            // of its own.
            Assert.Equal(taken.Count, ((JObject)CloudFixture.Get("jellyTags/" + nickname.ToLower())).Count);
            // A later failure of another kind shows its own message.
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", "http://127.0.0.1:" + CloudFixture.FreePort() + "/");
            run.Do("click okButton");
            Assert.Contains("statusText: CreateJellyTag task error", run.WaitFor("task error"));
        }

        [Fact]
        public void AFailedRequestForTheUserReturnsToTheWelcomeMenu()
        {
            string email = NewEmail();
            Account(email);
            // The URL moves before the run starts, so the stored sign-in's request for the user
            // fails from the first try.
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", "http://127.0.0.1:" + CloudFixture.FreePort() + "/");
            PlayerRun run = Stored(email);
            // Game time runs at twice real time here, so each failed request comes back before the
            // state's ten seconds of waiting for it are up.
            string screen = run.Do("show");
            // Each step sleeps 50 ms and advances 0.1 s of game time, so 300 steps allow up to 15
            // s of real time and 30 s of game time to get back to the welcome menu.
            for (int step = 0; step < 300 && !screen.Contains("createAccountButton"); step++)
            {
                System.Threading.Thread.Sleep(50);
                screen = run.Do("wait 0.1");
            }
            Assert.Contains("createAccountButton", screen);
            // The log must show that the retries ran out, not only that the menu came back.
            Assert.Contains("No more attempts left", run.Log);
        }

        [Fact]
        public void AFailedRequestForARecordReturnsToTheWatchList()
        {
            PlayerRun run = Home(out string uid);
            CloudFixture.Put("watchLists/" + uid + "/myGames/20260101/versusAI/-0000000000001-0000-aaaa", "White V.S. Black,20260101 - 120000");
            run.Do("click watchButton");
            run.WaitFor("watchListElement");
            // The URL moves only after the list has loaded, so only the request for the record
            // fails.
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", "http://127.0.0.1:" + CloudFixture.FreePort() + "/");
            run.Do("click watchListElement(Clone)");
            Assert.Contains("backButton", run.WaitFor("backButton"));
        }

        [Fact]
        public void AFullColumnRefusesAStone()
        {
            PlayerRun run = Home(out string uid);
            var record = new JObject
            {
                ["player1"] = new JObject { ["userId"] = uid, ["nickname"] = "White", ["loadout"] = "1,2,3,4", ["drawHistory"] = "1,2,3" },
                ["player2"] = new JObject { ["userId"] = "0", ["nickname"] = "Black", ["loadout"] = "1,2,3,4", ["drawHistory"] = "1,2,3,4" },
                ["clock"] = "120000", ["date"] = "20260101", ["gameType"] = "versusAI", ["moveHistory"] = "a0,a0,a0,a0,a0,a0,b0",
            };
            // The record and its list entry share the date, game type and key, so clicking the
            // entry leads to this record.
            CloudFixture.Put("gameRecords/20260101/versusAI/-0000000000001-0000-aaaa", record);
            CloudFixture.Put("watchLists/" + uid + "/myGames/20260101/versusAI/-0000000000001-0000-aaaa", "White V.S. Black,20260101 - 120000");
            run.Do("click watchButton");
            run.WaitFor("watchListElement");
            run.Do("click watchListElement(Clone)");
            run.WaitFor("startButton");
            run.Do("click startButton");
            // The move history holds seven moves, the first six alike, and the replay gets forty
            // seconds of game time to run through them.
            string[] board = PlayerRun.Board(run.Do("wait 40"));
            // Character 9 is the first column, as PlayToTheEnd reads columns at 9 + 9x. A stone
            // there in all five rows means that column is full.
            Assert.All(board, row => Assert.Matches("^ {9}[WB] ", row));
            // Ten more seconds must change nothing, so the replay has stopped.
            Assert.Equal(board, PlayerRun.Board(run.Do("wait 10")));
            // Character 18, the second column, must stay empty in every row.
            Assert.All(board, row => Assert.Equal('.', row[18]));
        }
    }
}
