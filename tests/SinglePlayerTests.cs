/*
 * Drives one-player mode through the game transcript. It first checks the opening status and that
 * input moves the cursor. It then plays two games to game over, checking each round's target, that
 * exactly three rounds fall short and the last of them ends the game, and that the final score
 * sums the round scores. The first game replays and the second quits to the title. A second test
 * checks that a player waits while the guide is visible, then finishes loading and resets its
 * avatar's facing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Text.RegularExpressions;
using Xunit;

namespace PuzzleFighter.Tests
{
    public class SinglePlayerTests
    {
        /// <summary>
        /// Turns a block now and then until the game is over, and returns each round's last
        /// committed score and target as the transcript showed them.
        /// </summary>
        static List<int[]> PlayToGameOver(GameRun run)
        {
            // Only output after this point is searched, so a previous game's Final Score cannot
            // stop the loop early.
            int from = run.Output.Length;
            // The 200-tap cap keeps a game that never ends from hanging the test; it then fails at
            // the assertions instead.
            for (int i = 0; i < 200 && !run.Output.Substring(from).Contains("Final Score"); i++)
            {
                run.Tap("One", "A");
                run.Play("wait 100");
            }
            List<int[]> rounds = new List<int[]>();
            bool committed = false;
            // Consecutive COMMITTED lines belong to one round, so only the last of a run is kept,
            // and any other line starts a new round. For example, 3/4, 5/4, a different line, then
            // 2/4 gives [5,4] and [2,4].
            foreach (string line in run.Output.Substring(from).Split('\n'))
            {
                Match m = Regex.Match(line, @"COMMITTED \| \d+ \| \w+ \| (\d+)/(\d+)");
                if (m.Success && committed)
                    rounds[rounds.Count - 1] = new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value) };
                else if (m.Success)
                    rounds.Add(new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value) });
                committed = m.Success;
            }
            return rounds;
        }

        [Fact]
        public void RoundsUnderTargetCostLivesUntilGameOverThenPlayAgainOrQuit()
        {
            using (GameRun run = new GameRun())
            {
                run.ToTitle();
                run.Choose(0);
                run.Play("until Loading...\nuntil GET READY\nuntil GO\nwait 150");
                // Right after GO the status line ends with score 0, state Wait and target 4.
                Assert.Matches(@": 0 \| Wait \| \d+/4\n$", run.Output);
                run.Tap("One", "A");
                run.Until(" | 9 | ");
                run.Tap("One", "Right");
                run.Flick(-1);
                // After one Right tap and a flick of -1 the cursor is expected at column 1, row 1.
                Grid grid = run.Field<Screen_SinglePlayer>(run.Game, "singlePlayer").getPlayer().getGrid();
                Assert.Equal(1, grid.cursor.getGridPos().X);
                Assert.Equal(1, grid.cursor.getGridPos().Y);

                for (int game = 0; game < 2; game++)
                {
                    List<int[]> rounds = PlayToGameOver(run);
                    int total = 0, lost = 0;
                    for (int r = 0; r < rounds.Count; r++)
                    {
                        // Integer division raises the target by one every four rounds: rounds 0 to
                        // 3 want 4 and rounds 4 to 7 want 5.
                        Assert.Equal(4 + r / 4, rounds[r][1]);
                        total += rounds[r][0];
                        if (rounds[r][0] < rounds[r][1])
                            lost++;
                    }
                    // The game ends on the third round under target, so that round must be the
                    // last one recorded.
                    Assert.Equal(3, lost);
                    Assert.True(rounds[rounds.Count - 1][0] < rounds[rounds.Count - 1][1]);
                    run.Until("Final Score: " + total);
                    run.Until("| Alice | ");
                    run.Until("Play Again | Quit");
                    // In the first game A picks Play Again and leads back to GET READY. In the
                    // second, B picks Quit and returns to the title.
                    run.Tap("One", game == 0 ? "A" : "B");
                    run.Until(game == 0 ? "GET READY" : "CuBlocks | Press Start");
                }
            }
        }

        [Fact]
        public void ThePlayerLoadsOnceTheGuideClosesAndKeepsItsSideOnReset()
        {
            using (GameRun run = new GameRun())
            {
                run.ToTitle();
                // While the guide is visible the new player stays loading. Once the guide is
                // cleared, loading is polled up to 1000 times with a 1 ms sleep.
                Guide.visible = true;
                Player player = new Player(PlayerIndex.One, Gamer.SignedInGamers[PlayerIndex.One], run.Game.Content, Vector2.Zero, null, null, true, 10, run.Game);
                run.Play("wait 10");
                Assert.True(player.stillLoading());
                Guide.visible = false;
                for (int i = 0; i < 1000 && player.stillLoading(); i++)
                    System.Threading.Thread.Sleep(1);
                Assert.False(player.stillLoading());
                player.Reset(run.Game);
                // After Reset the avatar's private facing field holds 270.
                Assert.Equal(270f, run.Field<float>(player.getAvatar(), "facing"));
            }
        }
    }
}
