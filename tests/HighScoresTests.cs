/*
 * Saves one score in a fresh run, then starts a second run that keeps SavedGames, checking both
 * the loaded table and the on-screen table that shows ten rows at a time.
 */
using Highscores2;
using Xunit;

namespace PuzzleFighter.Tests
{
    public class HighScoresTests
    {
        /// <summary>
        /// Adds a score to a fresh table of placeholders through the game's own high-score class
        /// and saves it.
        /// </summary>
        static void SaveOneScore()
        {
            using (GameRun run = new GameRun())
            {
                OnlineHighScores scores = run.Field<OnlineHighScores>(run.Game, "onlineHighScores");
                // The next test expects this entry at index 5 of eleven rows, so five rows score
                // at least 1100 and five score at most 1100.
                scores.addHighScore("Alice", 1100, 7);
                scores.save();
            }
        }

        [Fact]
        public void SavedScoresComeBackInTheNextRunHighestFirst()
        {
            SaveOneScore();
            using (GameRun run = new GameRun(keepSaves: true))
            {
                Highscore[] table = run.Field<OnlineHighScores>(run.Game, "onlineHighScores").getHighScores(20);
                Assert.Equal(11, table.Length);
                for (int i = 1; i < table.Length; i++)
                    Assert.True(table[i - 1].Score >= table[i].Score);
                Assert.Equal("Alice", table[5].Gamertag);
                Assert.Equal(7, table[5].Statistic);
            }
        }

        [Fact]
        public void TableShowsTenRowsScrollsAndAFaceButtonReturns()
        {
            SaveOneScore();
            using (GameRun run = new GameRun(keepSaves: true))
            {
                run.ToTitle();
                run.Choose(2, hold: 200);
                run.Until("High Scores | Rank | Player | Date | Round | Score | 1 | Stinky Badger");
                // EndsWith pins the last line printed when the table first shows: rank 10 of the
                // eleven rows, so only ten are drawn, and its date is today's.
                Assert.EndsWith("| 10 | Stinky Badger | " + System.DateTime.Now.ToShortDateString() + " | 0 | 250\n", run.Output);
                run.Play("wait 20");
                // One Down scrolls a row, making rank 2 the top and bringing rank 11 into view;
                // flicking the stick up scrolls back to rank 1.
                run.Tap("One", "Down");
                run.Until("Score | 2 | ");
                run.Until("| 11 | Stinky Badger");
                run.Flick(1);
                run.Until("Score | 1 | ");
                run.Tap("One", "Y");
                run.Until("CuBlocks | Press Start");
            }
        }
    }
}
