/*
 * Moves through the main menu with pad One, using both the stick and the pad. It opens Extras and
 * backs out with B, and checks that Down from Exit wraps to the first entry. B on the main menu
 * then returns to the title. Each step is confirmed by the transcript line that starts with the
 * selection marker.
 */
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
                run.ToTitle();
                run.Tap("One", "A");
                run.Until(">  |  < | (1P) CuBlocks");
                // A flick of -1 moves the selection down one entry. A flick of 1 from the first
                // entry wraps up to Exit.
                run.Flick(-1);
                run.Until(">  |  < | (2P) Block Brawl");
                for (int i = 0; i < 3; i++)
                    run.Tap("One", "Down");
                run.Until(">  |  < | Extras");
                run.Tap("One", "A");
                run.Until(">  |  < | Screen Size | Screensaver | Gallery | Recommend to Friends | Credits | Back");
                run.Tap("One", "B");
                run.Until(">  |  < | (1P) CuBlocks");
                run.Flick(1);
                run.Until(">  |  < | Exit");
                run.Tap("One", "Down");
                run.Until(">  |  < | (1P) CuBlocks");
                run.Tap("One", "B");
                run.Until("CuBlocks | Press Start");
            }
        }
    }
}
