/*
 * Signs in a Live gamer and checks that the network component is added, then signs a local profile
 * into pad Two and checks within 130 frames that the game prints its notice, drops
 * Network.Instance from Components and reports the network inactive.
 */
using Highscores2;
using Xunit;

namespace PuzzleFighter.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void ALocalProfileRemovesTheScoreNetworkWithinTwoSeconds()
        {
            using (GameRun run = new GameRun())
            {
                OnlineHighScores scores = run.Field<OnlineHighScores>(run.Game, "onlineHighScores");
                run.Play("signin One Alice\nwait 150");
                Assert.Contains(Network.Instance, run.Game.Components);
                Assert.True(scores.isNetworkActive());
                run.Play("signin Two Bob local\nwait 130");
                Assert.Contains("*** Local/Silver Profile Found - Removed Network ***", run.Output);
                Assert.DoesNotContain(Network.Instance, run.Game.Components);
                Assert.False(scores.isNetworkActive());
            }
        }
    }
}
