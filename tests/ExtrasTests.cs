/*
 * Drives the title menu and its Extras list through the shared GameRun helper, checking each extra
 * by the text the game prints or by its private mCurrentScreen field. Main menu entry 3 and Extras
 * entries 0 to 4 are reached by counting Down taps, so reordering either menu shifts these
 * numbers.
 */
using Xunit;

namespace PuzzleFighter.Tests
{
    public class ExtrasTests
    {
        static GameRun AtTitle(string signin = "signin One Alice")
        {
            GameRun run = new GameRun();
            run.ToTitle(signin);
            return run;
        }

        static CuBlocks.ScreenState Screen(GameRun run)
        {
            return run.Field<CuBlocks.ScreenState>(run.Game, "mCurrentScreen");
        }

        [Fact]
        public void HowToPlayAndCreditsStayUntilAFaceButton()
        {
            // The A that chose the screen is held past the fade into it.
            using (GameRun run = AtTitle())
            {
                // The 300-frame wait checks that the screen stays put while A is still down; X, a
                // face button other than A, then leaves it.
                run.Choose(3, hold: 200);
                run.Play("wait 300");
                Assert.Equal(CuBlocks.ScreenState.HowToPlay, Screen(run));
                run.Tap("One", "X");
                run.Until("CuBlocks | Press Start");
            }
            using (GameRun run = AtTitle())
            {
                // Credits sit at Extras entry 4, after the four Downs that open Extras.
                run.Choose(4, extras: true, hold: 200);
                run.Play("wait 300");
                Assert.Equal(CuBlocks.ScreenState.Credits, Screen(run));
                run.Tap("One", "B");
                run.Until("CuBlocks | Press Start");
            }
        }

        [Fact]
        public void ScreenSizeShrinksByFivePercentAndWrapsBelowThreeQuarters()
        {
            using (GameRun run = AtTitle())
            {
                run.Choose(0, extras: true);
                for (int i = 0; i < 4; i++)
                    run.Tap("One", "A");
                // Until matches text as a substring after its previous match, so these lines check
                // the order in which the values appear, and "0.8" is also met by a longer number
                // that starts with it.
                run.Play("until Screen Size: 0.95\nuntil Screen Size: 0.9\nuntil Screen Size: 0.8\nuntil Screen Size: 0.7\nuntil Screen Size: 1");
            }
        }

        [Fact]
        public void ScreensaverRunsTheGridUntilAFaceButton()
        {
            using (GameRun run = AtTitle())
            {
                // A is released after 30 frames, well inside the 600-frame wait, so the
                // screensaver is seen running with no button down; one frame after the Y tap ends,
                // the screen is already Title.
                run.Choose(1, extras: true, hold: 30);
                run.Play("wait 600");
                Assert.Equal(CuBlocks.ScreenState.Screensaver, Screen(run));
                run.Tap("One", "Y");
                run.Play("wait 1");
                Assert.Equal(CuBlocks.ScreenState.Title, Screen(run));
            }
        }

        /// <summary>
        /// The next background loads on its own thread; this gives it a moment to finish.
        /// </summary>
        static int Loaded(GameRun run, Background background, int expected)
        {
            // Polls at most 200 times, 10 ms apart, then returns whatever number is current, so a
            // failed assert shows the actual value.
            for (int i = 0; i < 200 && run.Field<int>(background, "currentBackgroundNo") != expected; i++)
                System.Threading.Thread.Sleep(10);
            return run.Field<int>(background, "currentBackgroundNo");
        }

        [Fact]
        public void GalleryChangesTheBackgroundEveryTenSecondsUntilB()
        {
            using (GameRun run = AtTitle())
            {
                Background background = run.Field<Background>(run.Game, "background");
                run.Choose(2, extras: true);
                run.Until("www.scenicprints.example / All images copyright Scenic Prints.");
                int first = run.Field<int>(background, "currentBackgroundNo");
                run.Play("wait 600");
                // The modulo wraps the eight backgrounds, so a first number of 7 expects 0 and
                // then 1.
                Assert.Equal((first + 1) % 8, Loaded(run, background, (first + 1) % 8));
                run.Play("wait 600");
                Assert.Equal((first + 2) % 8, Loaded(run, background, (first + 2) % 8));
                run.Tap("One", "B");
                run.Until("CuBlocks | Press Start");
            }
        }

        [Fact]
        public void RecommendComposesForLiveAndWarnsALocalProfile()
        {
            using (GameRun run = AtTitle())
            {
                run.Choose(3, extras: true);
                run.Until("guide: compose message from Alice: Hi, I've just been playing CuBlocks");
            }
            // With the trailing local, Host passes false as the gamer's third constructor
            // argument, and the game shows the message box instead of composing.
            using (GameRun run = AtTitle("signin One Bob local"))
            {
                run.Choose(3, extras: true);
                run.Until("guide: message box \"Live Profile Required\"");
                Assert.DoesNotContain("compose", run.Output);
            }
            using (GameRun run = AtTitle())
            {
                run.Tap("One", "Start");
                // Signing out with the menu open leaves nobody signed in; four Downs and A open
                // Extras, and three Downs and A pick the same entry as above, which must still ask
                // for a Live profile.
                run.Play("signout One\nwait 3");
                for (int i = 0; i < 4; i++)
                    run.Tap("One", "Down");
                run.Tap("One", "A");
                for (int i = 0; i < 3; i++)
                    run.Tap("One", "Down");
                run.Tap("One", "A");
                run.Until("guide: message box \"Live Profile Required\"");
            }
        }

        [Fact]
        public void UnlockAsksForMarketplaceMessageBoxOrSignIn()
        {
            using (GameRun run = AtTitle())
            {
                run.Tap("One", "Start");
                run.Until("CuBlocks | Unlock ($1) | Select | Close");
                run.Tap("One", "X");
                run.Until("guide: marketplace for Alice");
                // Each sign-in change gets 70 frames before X so that the game takes it in before
                // the next unlock request.
                run.Play("signin One Bob local\nwait 70");
                run.Tap("One", "X");
                run.Until("guide: message box \"Live Profile Required\"");
                run.Play("signout One\nwait 70");
                run.Tap("One", "X");
                run.Until("guide: sign in");
            }
        }
    }
}
