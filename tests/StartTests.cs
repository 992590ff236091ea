/*
 * Signs in pad One only, then runs through the splash and title screens. It checks that Start on
 * pad Two brings up a sign-in request from the guide. It then opens the main menu with pad One,
 * wraps from the first entry up to Exit, and checks that choosing Exit sets the game's exiting
 * flag.
 */
using Xunit;

namespace PuzzleFighter.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashThenTitleThenMenuAndExitEndsTheGame()
        {
            using (GameRun run = new GameRun())
            {
                run.Play("signin One Alice\nuntil Lantern Fox Studio\nuntil CuBlocks | Press Start\nwait 20");
                run.Play("press Two Start\nwait 3\nrelease Two Start\nwait 3\nuntil guide: sign in");
                run.Tap("One", "Start");
                run.Until("(1P) CuBlocks | (2P) Block Brawl | High Scores | How to Play | Extras | Exit");
                run.Tap("One", "Up");
                run.Until(">  |  < | Exit");
                run.Tap("One", "A");
                Assert.True(run.Game.exiting);
            }
        }
    }
}
