/*
 * Covers two-player mode. The shared helpers start a match from the title with both players
 * joined, then fight one round to a knockout; score tests reuse them. One test checks the winner,
 * the results row and that a rematch restores both lives to 100. Another checks that B on the
 * versus screen clears the join panels and returns to the title.
 */
using Xunit;

namespace PuzzleFighter.Tests
{
    public class TwoPlayerTests
    {
        /// <summary>
        /// From the title, both players join on the versus screen and the fight starts; their lives
        /// are lowered so a round won by a single square ends the match.
        /// </summary>
        internal static Screen_Game StartMatch(GameRun run)
        {
            run.ToTitle("signin One Alice\nsignin Two Bob");
            run.Choose(1);
            // Pad One's join shows as "Alice / ", and Bob joins by pressing A on pad Two.
            run.Until("Alice / ");
            run.Tap("Two", "A");
            run.Until("Bob / ");
            run.Until("FIGHT");
            return run.Field<Screen_Game>(run.Game, "gameScreen");
        }

        /// <summary>
        /// Both players turn blocks each round until a round's higher score knocks the other out.
        /// </summary>
        internal static void FightToKnockOut(GameRun run, Screen_Game match)
        {
            // Both players are hit for 97 before the fight, so a single round can end the match.
            match.getPlayer1().isAttacked(97);
            match.getPlayer2().isAttacked(97);
            string[] moves = { "A", "B", "Up", "Down", "Left", "Right" };
            // The fixed seed repeats the same move sequence on every run. The loop stops at a
            // knockout or after 3000 pairs of taps.
            System.Random walk = new System.Random(1);
            for (int i = 0; i < 3000 && match.getPlayer1().isAlive() && match.getPlayer2().isAlive(); i++)
            {
                run.Tap("One", moves[walk.Next(moves.Length)]);
                run.Tap("Two", moves[walk.Next(moves.Length)]);
            }
            run.Until(" Wins");
        }

        [Fact]
        public void HigherScoreHitsUntilKnockOutThenResultsAndRematch()
        {
            using (GameRun run = new GameRun())
            {
                Screen_Game match = StartMatch(run);
                FightToKnockOut(run, match);
                string winner = match.getPlayer1().isAlive() ? "Alice" : "Bob";
                Assert.True(match.getPlayer1().isAlive() != match.getPlayer2().isAlive());
                Assert.Contains(winner + " Wins", run.Output);
                Assert.Matches(@"frame \d+: [1-9] \| Alice \| Bob", run.Output);
                // The results row lists Alice's wins, then Bob's, for this match.
                run.Until(winner == "Alice" ? "| 1 | 0 | - | Unlock ($1) | Rematch | Back" : "| 0 | 1 | - | Unlock ($1) | Rematch | Back");
                run.Tap("One", "A");
                run.Until("GET READY");
                // A rematch restores both lives to 100 despite the earlier hit of 97.
                Assert.Equal(100, match.getPlayer1().getLife());
                Assert.Equal(100, match.getPlayer2().getLife());
            }
        }

        [Fact]
        public void BOnTheVersusScreenClearsBothPanelsAndReturnsToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                run.ToTitle();
                run.Choose(1);
                run.Until("Alice / ");
                run.Tap("One", "B");
                // B first resets both panels to the join prompt, then the title follows.
                run.Until("Vs | Press 'A' to Join | Press 'A' to Join");
                run.Until("CuBlocks | Press Start");
            }
        }
    }
}
