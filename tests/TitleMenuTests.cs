using Xunit;

namespace PuzzleFighter.Tests
{
    public class TitleMenuTests
    {
        [Fact]
        public void MenuMovesWithPadAndStickWrapsOpensExtrasAndCloses()
        {
            using (GameRun run = new GameRun())
            {
                run.Play("signin One Alice\nuntil Press Start\nwait 20");
                run.Tap("One", "A");
                run.Until(">  |  < | (1P) CuBlocks");
                run.Play("stick One 0 -1\nwait 3\nstick One 0 0\nwait 3\nuntil >  |  < | (2P) Block Brawl");
                for (int i = 0; i < 3; i++)
                    run.Tap("One", "Down");
                run.Until(">  |  < | Extras");
                run.Tap("One", "A");
                run.Until(">  |  < | Screen Size | Screensaver | Gallery | Recommend to Friends | Credits | Back");
                run.Tap("One", "B");
                run.Until(">  |  < | (1P) CuBlocks");
                run.Play("stick One 0 1\nwait 3\nstick One 0 0\nwait 3\nuntil >  |  < | Exit");
                run.Tap("One", "Down");
                run.Until(">  |  < | (1P) CuBlocks");
                run.Tap("One", "B");
                run.Until("CuBlocks | Press Start");
            }
        }
    }
}
