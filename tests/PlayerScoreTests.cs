/*
 * Plays two rounds of a two-player match and after each knockout reads both pads' saved score
 * records from disk. It checks that the winner gained one win and the loser one loss in their own
 * records. The match setup and the knockout come from the two-player tests' helpers.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace PuzzleFighter.Tests
{
    public class PlayerScoreTests
    {
        static Player_Score Record(string pad)
        {
            // The file is opened and deserialized afresh on every call, so each assertion sees
            // what is on disk at that moment.
            using (FileStream file = File.OpenRead(Path.Combine("SavedGames", pad, "Puzzle", "playerScores.sav")))
                return (Player_Score)new XmlSerializer(typeof(Player_Score)).Deserialize(file);
        }

        [Fact]
        public void EachMatchAddsAWinToTheWinnerAndALossToTheLoserInTheirOwnRecords()
        {
            using (GameRun run = new GameRun())
            {
                Screen_Game match = TwoPlayerTests.StartMatch(run);
                int aliceWins = 0;
                for (int round = 0; round < 2; round++)
                {
                    TwoPlayerTests.FightToKnockOut(run, match);
                    run.Until("Rematch | Back");
                    // aliceWins counts rounds that player one survived; after round 1 with one
                    // Alice win, both loss and win counts become 1 + 1 - 1 = 1.
                    if (match.getPlayer1().isAlive())
                        aliceWins++;
                    Assert.Equal(aliceWins, Record("One").totalWins);
                    Assert.Equal(round + 1 - aliceWins, Record("One").totalLosses);
                    Assert.Equal(round + 1 - aliceWins, Record("Two").totalWins);
                    Assert.Equal(aliceWins, Record("Two").totalLosses);
                    // A at the Rematch prompt starts the next round, and FIGHT marks it running.
                    run.Tap("One", "A");
                    run.Until("FIGHT");
                }
            }
        }
    }
}
