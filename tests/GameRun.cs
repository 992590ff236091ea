using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PuzzleFighter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PuzzleFighter.Tests
{
    /// <summary>
    /// Starts the game on the stand-in host with no pads pressed, nobody signed in and no saves,
    /// and drives it with controller script lines, stepping frames without wall-clock pacing.
    /// </summary>
    class GameRun : IDisposable
    {
        public readonly CuBlocks Game;
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        int mark;

        public GameRun(bool keepSaves = false)
        {
            Host.Paced = false;
            for (int i = 0; i < 4; i++)
            {
                GamePad.states[i] = new GamePadState();
                Gamer.SignedInGamers.gamers[i] = null;
            }
            Guide.visible = false;
            if (!keepSaves && Directory.Exists("SavedGames"))
                Directory.Delete("SavedGames", true);
            Console.SetOut(output);
            Game = new CuBlocks();
        }

        public string Output { get { return output.ToString(); } }

        /// <summary>
        /// Runs script lines; "until TEXT" steps frames until TEXT is printed after the last mark.
        /// </summary>
        public void Play(string script)
        {
            foreach (string line in script.Split('\n'))
            {
                if (line.StartsWith("until "))
                    Until(line.Substring(6).Trim());
                else
                    for (int n = Host.Command(line); n > 0; n--)
                        Game.Tick();
            }
        }

        public void Until(string text, int maxFrames = 5000)
        {
            for (int i = 0; i < maxFrames && !Output.Substring(mark).Contains(text); i++)
            {
                Game.Tick();
                // The game loads players and backgrounds on threads of its own: give them time.
                if (i % 10 == 0)
                    System.Threading.Thread.Sleep(1);
            }
            int at = Output.IndexOf(text, mark, StringComparison.Ordinal);
            Assert.True(at >= 0, "never printed: " + text + "\n" + Output.Substring(mark));
            mark = at + text.Length;
        }

        /// <summary>
        /// Signs the gamers in and waits on the title until its fade-in is over and it takes input.
        /// </summary>
        public void ToTitle(string signins = "signin One Alice")
        {
            Play(signins + "\nuntil Press Start\nwait 20");
        }

        /// <summary>
        /// Pushes pad One's left stick up (1) or down (-1) and lets it go, a few frames each.
        /// </summary>
        public void Flick(int y)
        {
            Play("stick One 0 " + y + "\nwait 3\nstick One 0 0\nwait 3");
        }

        /// <summary>
        /// Presses the buttons, holds them a few frames or that many, and releases them.
        /// </summary>
        public void Tap(string pad, string buttons, int hold = 3)
        {
            Play("press " + pad + " " + buttons + "\nwait " + hold + "\nrelease " + pad + " " + buttons + "\nwait 3");
        }

        /// <summary>
        /// From the title with the menu closed, opens it and chooses the entry that many steps
        /// down, in the Extras list when extras is set, holding the last A that many frames.
        /// </summary>
        public void Choose(int entry, bool extras = false, int hold = 3)
        {
            Tap("One", "Start");
            for (int i = 0; i < (extras ? 4 : 0); i++)
                Tap("One", "Down");
            if (extras)
                Tap("One", "A");
            for (int i = 0; i < entry; i++)
                Tap("One", "Down");
            Tap("One", "A", hold);
        }

        public T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
