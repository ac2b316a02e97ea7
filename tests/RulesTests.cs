using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Stone effects. Boards are pictures of five rows, top row (y = 0) first, separated by
    /// spaces; each character is a cell from x = 0 to 5 holding its byte, '.' for empty.
    /// </summary>
    public class BoardMutatorTests
    {
        internal static BoardData Board(string picture)
        {
            string[] rows = picture.Split(' ');
            var values = new byte[6, 5];
            for (int y = 0; y < 5; ++y)
            {
                for (int x = 0; x < 6; ++x)
                {
                    values[x, y] = rows[y][x] == '.' ? (byte)0 : (byte)(rows[y][x] - '0');
                }
            }

            return new BoardData(values);
        }

        internal static string Picture(BoardData board)
        {
            var rows = new string[5];
            for (int y = 0; y < 5; ++y)
            {
                for (int x = 0; x < 6; ++x)
                {
                    rows[y] += board.Values[x, y] == 0 ? "." : board.Values[x, y].ToString();
                }
            }

            return string.Join(" ", rows);
        }

        [Theory]
        // Axe left breaks the neighbour on the row it lands on, not the one on the right.
        [InlineData("...... ...... ...... 2.2... 222...", true, 1, StoneType.AxeLeft, "...... ...... ...... .12... 222...")]
        // Axe right only cleanses a shield, and leaves the left neighbour alone.
        [InlineData("...... ...... ...... ...... 2.6...", true, 1, StoneType.AxeRight, "...... ...... ...... ...... 212...")]
        // Bomb clears its whole row, itself included; a shield in the row survives as plain.
        [InlineData("...... ...... ...... 15.1.1 121212", false, 2, StoneType.Bomb, "...... ...... ...... .1.... 121212")]
        // Weight breaks the bottom stone of its column; nothing falls until gravity runs.
        [InlineData("...... ...... ...... ...2.. ...2..", true, 3, StoneType.Weight, "...... ...... ...1.. ...2.. ......")]
        // Weight landing on the bottom row breaks nothing, not even itself.
        [InlineData("...... ...... ...... ...... ......", false, 0, StoneType.Weight, "...... ...... ...... ...... 2.....")]
        // Push left slides the run one cell; the stone at the left edge leaves the board.
        [InlineData("...... ...... ...... ...... 2122..", true, 4, StoneType.PushLeft, "...... ...... ...... ...... 122.1.")]
        // A stone right next to the pusher at the edge is broken, both ways.
        [InlineData("...... ...... ...... 2..... 21....", true, 1, StoneType.PushLeft, "...... ...... ...... .1.... 21....")]
        [InlineData("...... ...... ...... .....1 ....21", false, 4, StoneType.PushRight, "...... ...... ...... ....2. ....21")]
        // Push right slides too; a gap ends the run: stones past it stay, the edge is not broken.
        [InlineData("...... ...... ...... ...... .12.21", false, 0, StoneType.PushRight, "...... ...... ...... ...... 2.1221")]
        // Push right with a shield in the run: the shield is cleansed and nothing moves or breaks.
        [InlineData("...... ...... ...... ...... ..2622", true, 1, StoneType.PushRight, "...... ...... ...... ...... .12222")]
        public void StoneEffectOnPlay(string before, bool isRed, int x, StoneType stone, string after)
        {
            var board = Board(before);
            var mutator = new BoardMutator();

            mutator.DropStone(board, isRed, x, stone);
            mutator.ExecuteOnPlay();

            Assert.Equal(after, Picture(board));
        }

        [Fact]
        public void DrillsOfTheOwnerActAtTheStartOfItsTurn()
        {
            // Red drills: (0,2) breaks the blue stone below, (1,3) cleanses the blue shield below,
            // (2,4) on the bottom row turns plain. The blue drill at (3,3) does nothing.
            var board = Board("...... ...... 3..... 23.4.. 2631..");

            new BoardMutator().ApplyOnPrepExecution(board, true);

            Assert.Equal("...... ...... 3..... .3.4.. 2211..", Picture(board));
        }

        [Fact]
        public void GravitySettlesEveryFloatingStoneInOrder()
        {
            var board = Board("1..... .....5 2..... ...... .....2");

            new BoardMutator().ApplyGravity(board);

            Assert.Equal("...... ...... ...... 1....5 2....2", Picture(board));
        }

        [Fact]
        public void EqualBoardsFindEachOtherInAHashSet()
        {
            var boards = new HashSet<BoardData> { Board("...... ...... ...... ...... .12...") };

            Assert.Contains(Board("...... ...... ...... ...... .12..."), boards);
        }
    }

    public class BoardAnalyzerTests
    {
        [Theory]
        [InlineData("...... ...... ...... ...... .2222.", BoardResult.BlueWin, 0, 4)]
        // Shield (5) and drill (3) count for their colour.
        [InlineData("...... .....1 .....5 .....3 .....1", BoardResult.RedWin, 4, 0)]
        // The shortest diagonals both ways, two lines at once.
        [InlineData("..2... 2..2.. .2..2. ..2..2 ...2..", BoardResult.BlueWin, 0, 8)]
        [InlineData("...1.. ..1..1 .1..1. 1..1.. ..1...", BoardResult.RedWin, 8, 0)]
        [InlineData("...... ...... ...... ...... .11111", BoardResult.RedWin, 5, 0)]
        [InlineData("...... .....2 .....2 .....2 1111.2", BoardResult.Draw, 4, 4)]
        [InlineData("112211 221122 112211 221122 112211", BoardResult.Draw, 0, 0)]
        [InlineData("...... ...... 2..... 2..... 2111.1", BoardResult.Ongoing, 0, 0)]
        public void AnalyzeGameResult(string picture, BoardResult expected, int redSlots, int blueSlots)
        {
            var red = new List<IndexPair>();
            var blue = new List<IndexPair>();

            var result = BoardAnalyzer.AnalyzeGameResult(BoardMutatorTests.Board(picture).Values, red, blue);

            Assert.Equal(expected, result);
            Assert.Equal(redSlots, red.Count);
            Assert.Equal(blueSlots, blue.Count);
        }
    }

    public class MinimaxTests
    {
        // Pictures are drawn with the AI as 2. When the player is black the AI is white, so the
        // colours are swapped.
        [Theory]
        // Take the win at column 3 rather than block white's column 5.
        [InlineData("...... ...... .....1 .....1 222.11", true, 3)]
        [InlineData("...... ...... .....1 .....1 222.11", false, 3)]
        // Block white's row at column 3, the only move that stops a win in one.
        [InlineData("...... ...... ...... 22.... 111...", true, 3)]
        [InlineData("...... ...... ...... 22.... 111...", false, 3)]
        public void AIWinsOrBlocksInOne(string picture, bool isPlayerWhite, int expectedColumn)
        {
            if (!isPlayerWhite)
            {
                picture = new string(picture.Select(c => c == '1' ? '2' : c == '2' ? '1' : c).ToArray());
            }

            var none = new List<StoneType>();
            var snapshot = new GameSnapshot(BoardMutatorTests.Board(picture), false, isPlayerWhite, none, none, none, none);

            var move = Minimax.Run(snapshot, 2);

            Assert.Equal(expectedColumn, move.x);
            Assert.Equal(StoneType.Draw, move.stone);
        }

        [Fact]
        public void FillingTheLastCellScoresTheFullBoardNotAWin()
        {
            var none = new List<StoneType>();
            var snapshot = new GameSnapshot(BoardMutatorTests.Board(".12211 221122 112211 221122 112211"), false, true, none, none, none, none);

            var move = Minimax.Run(snapshot, 2);

            Assert.Equal(0, move.x);
            Assert.InRange(move.cumulativeEvaluation, -Minimax.WinningValue + 1, Minimax.WinningValue - 1);
        }
    }

    public class MoveNotationTests
    {
        [Fact]
        public void MoveListReadsBackAsReplayBotReadsIt()
        {
            var played = new List<(bool timeOut, int column, StoneType stone)>();
            var notations = new List<string>();
            foreach (StoneType stone in System.Enum.GetValues(typeof(StoneType)))
            {
                if (stone == StoneType.Bomb)
                {
                    played.Add((true, 0, StoneType.Draw));
                    notations.Add(GameRecord.TimeOutNotation());
                }

                int column = (int)stone % 6;
                played.Add((false, column, stone));
                notations.Add(GameRecord.CreateMoveNotation(column, stone));
            }

            string history = string.Join(','.ToString(), notations.ToArray());
            Assert.Equal("a0,b1,c2,t,d3,e4,f5,a6,b7,c8", history);

            var read = new List<(bool timeOut, int column, StoneType stone)>();
            foreach (string move in history.Split(','))
            {
                if (move.Equals(GameRecord.TimeOutNotation()))
                {
                    read.Add((true, 0, StoneType.Draw));
                }
                else
                {
                    read.Add((false, GameRecord.LetterToColumn(move[0]), GameRecord.MoveNotationToStone(move)));
                }
            }

            Assert.Equal(played, read);
        }
    }

    public class JellyUserTests
    {
        private static int FirstId(string userId)
        {
            return (userId.GetHashCode() % 10000 + 10000) % 10000;
        }

        [Fact]
        public void NumberIdIsPaddedAndStepsBy31WhenTaken()
        {
            // Hashes are randomized per process, so pick ids by their first tag: one that wraps at
            // the second call (padded to 0000-0030), one that passes 9999 at the tenth call, when
            // the tag has five digits and must not wrap.
            var names = Enumerable.Range(0, 1000000).Select(i => "user" + i);
            string[] userIds =
            {
                names.First(id => FirstId(id) >= 9969),
                names.First(id => FirstId(id) >= 9721 && FirstId(id) < 9752),
            };

            foreach (string userId in userIds)
            {
                var user = new JellyUser();
                int expected = FirstId(userId);
                for (int call = 1; call <= 20; ++call)
                {
                    user.GenerateNumberId(userId);
                    int digits = call < 10 ? 4 : call < 20 ? 5 : 6;
                    if (call > 1)
                    {
                        expected = (expected + 31) % (int)System.Math.Pow(10, digits);
                    }

                    Assert.Equal(expected.ToString("D" + digits), user.numberId);
                    Assert.Equal(user.numberId, user.GetNumberId());
                }
            }
        }

        [Fact]
        public void LoadoutStringRoundTrips()
        {
            var current = new[] { StoneType.Bomb, StoneType.Drill, StoneType.Shield, StoneType.PushLeft };
            var third = new[] { StoneType.Weight, StoneType.AxeLeft, StoneType.PushRight, StoneType.Draw };
            var user = new JellyUser { CurrentLoadoutIndex = 1 };

            user.SetLoadout(current);
            user.SetLoadout(third, 2);

            Assert.Equal("3,7,8,5", user.GetLoadoutString());
            Assert.Equal("4,1,6,0", user.GetLoadoutString(2));
            Assert.Equal("1,2,3,4", user.GetLoadoutString(0));
            Assert.Equal(current, user.GetLoadoutArray());
            Assert.Equal(third, user.GetLoadoutArray(2));
        }
    }

    public class StateMachineTests
    {
        private abstract class LoggingState : State
        {
            public List<string> Entries;

            public override void OnStateEnter() { Entries.Add(GetName() + " enter"); }

            public override void OnStateExit() { Entries.Add(GetName() + " exit"); }

            public override void Update(float deltaTime) { Entries.Add(GetName() + " update"); }

            public override void OnStateEvent(string eventName)
            {
                Entries.Add(GetName() + " " + eventName);
                if (eventName == "go")
                {
                    stateMachine.Transition(this, "B");
                }
                else if (eventName == "remember")
                {
                    stateMachine.AddBackState(GetName());
                }
                else if (eventName == "back")
                {
                    TransitionBack();
                }
            }
        }

        private class A : LoggingState { }

        private class B : LoggingState { }

        private readonly List<string> log = new List<string>();

        private StateMachine Machine()
        {
            var machine = new StateMachine(new A { Entries = log });
            machine.AddState(new B { Entries = log });
            return machine;
        }

        [Fact]
        public void TransitionExitsSourceThenEntersDestinationAndGoesBackOnce()
        {
            var machine = Machine();
            machine.QueueEvent("remember");
            machine.QueueEvent("go");
            machine.Update(0f);
            log.Clear();

            machine.QueueEvent("back");
            machine.Update(0f);

            Assert.Equal(new[] { "B back", "B exit", "A enter", "A update" }, log);

            // The back state is used up by one back transition.
            machine.QueueEvent("go");
            machine.QueueEvent("back");
            Assert.Throws<KeyNotFoundException>(() => machine.Update(0f));
        }

        [Fact]
        public void QueuedEventsGoToTheStateCurrentWhenDequeuedBeforeUpdate()
        {
            var machine = Machine();
            machine.QueueEvent("first");
            machine.QueueEvent("go");
            machine.QueueEvent("second");

            Assert.Equal(new[] { "A enter" }, log);

            machine.Update(0f);

            Assert.Equal(new[] { "A enter", "A first", "A go", "A exit", "B enter", "B second", "B update" }, log);
        }

        [Fact]
        public void PopArgReturnsAndRemoves()
        {
            var machine = Machine();
            machine.Args.Add("user", "jelly");

            Assert.Equal("jelly", machine.PopArg("user"));
            Assert.Null(machine.PopArg("user"));
            Assert.False(machine.Args.ContainsKey("user"));
        }
    }
}
