/*
 * Starts single-player games through the menu and two-player matches through
 * TwoPlayerTests.StartMatch, then checks that Start pauses and resumes, Back from the pause quits,
 * and signing out returns to the title.
 */
using Xunit;

namespace PuzzleFighter.Tests
{
    public class PauseAndSignOutTests
    {
        static void StartSinglePlayer(GameRun run)
        {
            run.ToTitle();
            run.Choose(0);
            // GO is printed as play begins; the 100 frames after it let the game run before any
            // pause.
            run.Play("until GO\nwait 100");
        }

        [Fact]
        public void StartPausesAndResumesAndBackQuitsToTitleInEitherGame()
        {
            using (GameRun run = new GameRun())
            {
                StartSinglePlayer(run);
                run.Tap("One", "Start");
                run.Until("Paused | Press 'Back' to Quit");
                run.Tap("One", "Start");
                // A second Start resumes, which shows as the game screen's text being printed
                // again.
                run.Until("0 | Wait | ");
                run.Tap("One", "Start");
                run.Until("Paused | Press 'Back' to Quit");
                run.Tap("One", "Back");
                run.Until("CuBlocks | Press Start");
            }
            using (GameRun run = new GameRun())
            {
                Screen_Game match = TwoPlayerTests.StartMatch(run);
                run.Play("wait 100");
                // Pad Two can pause a two-player match and quit it with Back, just as pad One does
                // alone.
                run.Tap("Two", "Start");
                run.Until("Paused | Press 'Back' to Quit");
                run.Tap("Two", "Back");
                run.Until("CuBlocks | Press Start");
            }
        }

        [Fact]
        public void SigningOutOnTheVersusScreenOrInEitherGameGoesBackToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                StartSinglePlayer(run);
                run.Play("signout One\nuntil CuBlocks | Press Start");
            }
            using (GameRun run = new GameRun())
            {
                run.ToTitle();
                run.Choose(1);
                // Entry 1 leads to the versus screen; once Alice's name is printed there, signing
                // her out must return to the title.
                run.Play("until Alice / \nsignout One\nuntil CuBlocks | Press Start");
            }
            using (GameRun run = new GameRun())
            {
                TwoPlayerTests.StartMatch(run);
                run.Play("wait 100\nsignout Two\nuntil CuBlocks | Press Start");
            }
        }
    }
}
