// Stand-in for the XNA 3.1 / Xbox 360 host: the game loop, its components and the controller script.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime, TimeSpan totalGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
            TotalGameTime = totalGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : Collection<IGameComponent> { }

    public class GraphicsDeviceManager
    {
        readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        public void ApplyChanges()
        {
            game.graphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    /// <summary>
    /// Runs Update and Draw once a frame, 1/60 s of game time each, and prints the frame's drawn
    /// text whenever it differs from the last printed frame.
    /// </summary>
    public class Game : IDisposable
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(166667);
        static bool debugEchoed;

        internal GraphicsDeviceManager graphicsDeviceManager;
        internal GraphicsDevice graphicsDevice;
        internal bool exiting;
        internal int frame;
        bool initialized;
        string lastPrinted;

        public Game()
        {
            Components = new GameComponentCollection();
            Content = new ContentManager();
            if (!debugEchoed)
            {
                debugEchoed = true;
                Trace.Listeners.Add(new ConsoleEcho());
            }
        }

        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                // Made on first use at 1280x720 if no manager has applied changes yet, while in
                // XNA the device is null until the graphics device manager has created it.
                if (graphicsDevice == null)
                    graphicsDevice = new GraphicsDevice(1280, 720);
                return graphicsDevice;
            }
        }

        /// <summary>
        /// Reads the controller script from standard input and runs its frames at 60 a second,
        /// until the script ends or the game exits.
        /// </summary>
        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            string line;
            // Each line of standard input yields a frame count from Host.Command, and that many
            // frames run before the next line is read, in place of XNA's window message loop.
            while (!exiting && (line = Console.In.ReadLine()) != null)
            {
                int frames = Host.Command(line);
                for (int i = 0; i < frames && !exiting; i++)
                {
                    Tick();
                    next += FrameTime;
                    if (Host.Paced && next > clock.Elapsed)
                        Thread.Sleep(next - clock.Elapsed);
                }
            }
        }

        /// <summary>
        /// Runs one frame, initializing the game before the first.
        /// </summary>
        public void Tick()
        {
            if (exiting)
                return;
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
            frame++;
            GameTime gameTime = new GameTime(FrameTime, TimeSpan.FromTicks(FrameTime.Ticks * frame));
            Update(gameTime);
            GraphicsDevice.drawnText.Clear();
            Draw(gameTime);
            string text = string.Join(" | ", GraphicsDevice.drawnText).Replace("\n", " / ");
            if (text != lastPrinted)
            {
                lastPrinted = text;
                Console.Out.WriteLine("frame " + frame + ":" + (text.Length > 0 ? " " + text : ""));
            }
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components)
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Every GameComponent is updated in collection order, while XNA skips components whose
            // Enabled is false and orders the rest by UpdateOrder.
            foreach (IGameComponent component in Components)
                if (component is GameComponent)
                    ((GameComponent)component).Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose()
        {
            UnloadContent();
        }

        class ConsoleEcho : TraceListener
        {
            public override void Write(string message) { Console.Out.Write(message); }
            public override void WriteLine(string message) { Console.Out.WriteLine(message); }
        }
    }
}
