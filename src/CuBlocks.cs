#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace PuzzleFighter
{
    /// <summary>
    /// Main class that holds all other relevant item used to display each Screen-state
    /// </summary>
    public class CuBlocks : Game
    {
        //main fonts used throughout our game
        SpriteFont commitedFont;
        SpriteFont normalFont;
        SpriteFont normalFontLarge;

        // Multiple lists/stacks the game uses to keep track of current & previous screen states
        public enum ScreenState { WelcomeScreen, Title, Vs, GameScreen, transition, getReady, Results, 
            SinglePlayer, getReadySP, Gallery, HighScores, ResultsSP, Screensaver, Credits, Pause, HowToPlay}
        ScreenState mPrevScreen;
        ScreenState mCurrentScreen;
        ScreenState mNextScreen;

        Texture2D transitionScreen;
        Color transitionScreenColor;
        bool fadeOut;
        TimeSpan transitionTimeToWait;
        TimeSpan transitionCurrentTime;
        TimeSpan checkLocalProfiles = new TimeSpan();

        
        //not actual screen size, but the size of the main elements on the screen
        public static int BackBufferWidth = 1280;
        public static int BackBufferHeight = 720; //full screen width & height

        public static int DefaultOffset = 20; // used to position a lot of elements on the screen
        
        //Microsoft specific members
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        //the following members represent a rough estimate of each screen's implementation
        Screen_Title title;                 // the title which is always visible to display the current user's rank & experience
        Screen_vs vs;                       // Screen that allows two-players to align their game pieces of choice with their skins chosen
        Screen_Game gameScreen;             // Game Screen with gameplay all occurred on this screen- everything else borrow's class's functionality
        Screen_GetReady getReady;           // Screens that displays the "Get Ready" to help provide a little suspense b/c its not realistic to start immediately
        Screen_GetReadySP getReadySP;       // same as the above, but for Single-player functionality
        Screen_Welcome welcome;             // the initial welcome screen that allows the user to log in
        Screen_SinglePlayer singlePlayer;   // contains all elements of single-player mode
        Screen_Results results;             // display's the results of the game-play for multiple functionality
        Screen_ResultsSP resultsSP;         // same as above, but for single-player
        Screen_Credits credits;             // displays the run-script of the credits
        Screen_Highscores highScoreDisplay; // displays the mapping of multiple high-scores
        Screen_HowToPlay howToPlay;         // displays a scene of how to play the game
        OnlineHighScores onlineHighScores;  // keeps track of all high-scores during the game's current duration
        Screen_Screensaver screenSaver;     // extra-features screensaver 
        Screen_Gallery gallery;             // loads all the victory pics the user has unlocked & allowsr to cycle through them
        Background background;              // handles all background images
        SoundEffect song;                   // title's background music
        SoundEffectInstance instance;       // sound effect handler
        Texture2D TitleBar;                 // small title bar in pause menu
        PlayerIndex playerThatPaused;       // keeps track of which player has invoked the pause; we use this in case if multiply players have their pause overlapping and the user ends up not on the last screen
        GamePadState pausedPlayerState;     // keeps track of the associated playerThatPaused's state
        Random rand = new Random();
        float screenSize = 1;
        Vector2 screenLoc = new Vector2();
        Vector2 screenShake = new Vector2();
        RenderTarget2D screen; // all the above screens can be drawn to this screen & then that texture can be dynamically manipulated to do real-time screen size manipulation (shake/scale)
        bool shakeScreen = false;
        TimeSpan timeShaking = new TimeSpan();
        TimeSpan shakingFreq = new TimeSpan();

        /// <summary>
        /// Constructor Sets-up initial default Graphics using XNA
        /// </summary>
        public CuBlocks()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;
            graphics.ApplyChanges();
            Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));
            onlineHighScores = new OnlineHighScores(this);
            
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        public void ShakeScreen()
        {
            shakeScreen = true;
        }

        /// <summary>
        /// Each call shrinks the scale by 5% and centres the result. For example, at 0.95 the size
        /// is 1216x684 at offset (32,18). Below 0.75 it wraps back to full size at the origin.
        /// </summary>
        public void changeScreenSize()
        {
            screenSize -= .05f ;
            Vector2 newSize = new Vector2(BackBufferWidth * screenSize, BackBufferHeight * screenSize);
            screenLoc = new Vector2(BackBufferWidth / 2 - newSize.X / 2, BackBufferHeight / 2 - newSize.Y / 2);
            // The centred location is computed before this check, so the reset must also zero
            // screenLoc.
            if(screenSize<.75f)
            {
                screenSize = 1;
                screenLoc = new Vector2();
            }
            System.Diagnostics.Debug.WriteLine("Screen Size: " + screenSize);
        }

        public GraphicsDevice getGraphicsDevice()
        {
            return GraphicsDevice;
        }

        /// <summary>
        /// Loads initial contents of a bunch of resources such as; Fonts, Screen Initialization
        /// & the rest of the base implementation which makes everything excute upon-start
        /// </summary>
        protected override void LoadContent()
        {
            background = new Background(Content);
            transitionTimeToWait = new TimeSpan(0, 0, 2);
            transitionCurrentTime = new TimeSpan(0, 0, 0);

            // create a new SpriteBatch, which can be used to draw textures - vital for initial resource to draw w/ Microsoft's API
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // transition to the welcome screen
            mCurrentScreen = ScreenState.transition;
            // Startup begins as a transition, so the welcome screen fades in from black.
            mNextScreen = ScreenState.WelcomeScreen;

            //Loading Each For Their Specified Purposes
            transitionScreen = Content.Load<Texture2D>("Backgrounds\\transitionScreen"); // transition Screen Palette appears in between LOBBY transition screens
            commitedFont = Content.Load<SpriteFont>("Fonts\\committed"); // main font
            normalFont = Content.Load<SpriteFont>("Fonts\\NormalFont"); // Normal Font
            normalFontLarge = Content.Load<SpriteFont>("Fonts\\NormalFontLarge"); // Normal-large font
            // The game screen is sized from BackBufferWidth, the layout width, not the real back
            // buffer.
            gameScreen = new Screen_Game(Content, BackBufferWidth, commitedFont, normalFont, this, background);// the game screen is constructed off of the size of the window minus our border on the sides
            results = new Screen_Results(Content, commitedFont, normalFontLarge, normalFont);
            resultsSP = new Screen_ResultsSP(Content, normalFontLarge, normalFont, onlineHighScores);
            singlePlayer = new Screen_SinglePlayer(Content, normalFontLarge, this, background);
            howToPlay = new Screen_HowToPlay(Content);
            vs = new Screen_vs(Content, commitedFont, normalFont, BackBufferWidth, this);
            gallery = new Screen_Gallery(background, normalFont, transitionScreen);
            
            //New Screens
            welcome = new Screen_Welcome(commitedFont);
            title = new Screen_Title(Content, commitedFont, normalFont, onlineHighScores, this);
            getReady = new Screen_GetReady(Content, commitedFont);
            getReadySP = new Screen_GetReadySP(Content, commitedFont);
            credits = new Screen_Credits(Content);
            highScoreDisplay = new Screen_Highscores(Content, onlineHighScores, normalFont, commitedFont);

            // Alpha starts at 254, not 255, so the first transition fades up one step before the
            // two-second hold starts.
            transitionScreenColor = new Color(0, 0, 0, 254);
            fadeOut = true;

            // load background song + initializing (actual starting of music is on the Title)
            song = Content.Load<SoundEffect>("Songs\\title");
            instance = song.CreateInstance();
            instance.IsLooped = true;
            instance.Volume = 1.0f;
            TitleBar = Content.Load<Texture2D>("Backgrounds\\TitleBar");

            // The render target matches the device back buffer, so at scale 1 it covers the screen
            // exactly.
            screen = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, 1, GraphicsDevice.PresentationParameters.BackBufferFormat);

        }

        protected override void UnloadContent()
        {
         
        }
        /// <summary>
        /// Clears the title's player and stops single-player music, then fades to the title. A
        /// paused game is first resolved to the screen under the pause, so a paused versus match
        /// also gets reset.
        /// </summary>
        public void quitToTitle()
        {
           title.resetPlayer();
            singlePlayer.stopMusic();
           if(mCurrentScreen == ScreenState.Pause)
                mCurrentScreen = mPrevScreen; // if we're previously in a pause status, revert back to it
           if (mCurrentScreen == ScreenState.GameScreen)
                gameScreen.Reset(this);
           doTransition(ScreenState.Title);
        }
        /// <summary>
        /// Every screen transition has an effect to the Update of a transition screen in the middle of it
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values</param>
        protected override void Update(GameTime gameTime)
        {
            // shake screen update
            if(shakeScreen)
            {
                timeShaking += gameTime.ElapsedGameTime;
                shakingFreq += gameTime.ElapsedGameTime;
                // Once more than 5 ms has built up, the offset is re-rolled every update because
                // shakingFreq is never cleared during a shake. Each axis gets a whole number from
                // -5 to 5.
                if (shakingFreq > new TimeSpan(0, 0, 0, 0, 5))
                {
                    screenShake.X = rand.Next(-5, 6);
                    screenShake.Y = rand.Next(-5, 6);
                }
                // A shake ends after 300 ms. The offset, timers and vibration on every signed-in
                // pad are all cleared together.
                if(timeShaking>new TimeSpan(0,0,0,0,300))
                {
                    shakeScreen = false;
                    shakingFreq = new TimeSpan();
                    timeShaking = new TimeSpan();
                    screenShake = new Vector2();
                    for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
                    {
                        if (Gamer.SignedInGamers[player] != null)
                        {
                            GamePad.SetVibration(player, 0, 0);
                        }
                    }
                    GC.Collect();
                }
            }


            // code added for dynamic changing of offline to online server high scores
            
            checkLocalProfiles += gameTime.ElapsedGameTime;
            // TimeSpan.Seconds is the seconds component, so this fires once at least 2 whole
            // seconds have built up. The counter is then cleared.
            if (checkLocalProfiles.Seconds > 1)
            {
                for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
                {
                    // Online high scores are disconnected as soon as any signed-in profile lacks
                    // online-session privileges, and this is checked again every few seconds.
                    if (Gamer.SignedInGamers[player] != null && !Gamer.SignedInGamers[player].Privileges.AllowOnlineSessions && onlineHighScores.isNetworkActive())
                    {
                        onlineHighScores.disconnectNetwork(this);
                        System.Diagnostics.Debug.WriteLine("*** Local/Silver Profile Found - Removed Network ***");
                    }
                }
                checkLocalProfiles = new TimeSpan(); // this should check the profile privileges having online access .. the moment someone creates a new profile
            }

            if (!Guide.IsVisible)
            {
                // switch case statement that applies a portion of each case on a screen from a bunch of different classes
                switch (mCurrentScreen)
                {
                    case ScreenState.Pause:
                        // Resume and quit react only to a new press from the player who paused,
                        // compared against that pad's state from the previous update. A Start
                        // still held from pausing therefore does not resume at once.
                        if(GamePad.GetState(playerThatPaused).Buttons.Start == ButtonState.Pressed && pausedPlayerState.Buttons.Start == ButtonState.Released)
                        {
                            mCurrentScreen = mPrevScreen;
                        }else if(GamePad.GetState(playerThatPaused).Buttons.Back == ButtonState.Pressed && pausedPlayerState.Buttons.Back == ButtonState.Released)
                        {
                            quitToTitle();
                        }
                        // Stored every update so the edge check above compares against the
                        // previous frame.
                        pausedPlayerState = GamePad.GetState(playerThatPaused);
                        break;
                    case ScreenState.WelcomeScreen:
                        welcome.Update(gameTime); // no specified functionality for it other than the transition screen encapuslated around it

                        if (welcome.isCompleted())
                            doTransition(ScreenState.Title);
                        break;

                    case ScreenState.Screensaver:
                        screenSaver.Update(gameTime);

                        // The screensaver returns to the title directly, without a fade, matching
                        // how it was entered.
                        if (screenSaver.isCompleted())
                        {
                            title.resetPlayer();
                            mCurrentScreen = ScreenState.Title;
                        }
                        break;

                    case ScreenState.Gallery:
                        gallery.Update(gameTime); // pretty simple, cycle through a list of victory bg's and we're all set

                        if (gallery.isCompleted())
                        {
                            title.resetPlayer(); // resets what account/most-rank captain is used when you select gallery from the default title screen which initially displays "multiplayer" as global
                            gallery.Reset(); // reset's the oldest pic one views
                            doTransition(ScreenState.Title);
                        }
                        break;

                    case ScreenState.Credits:
                        credits.Update(gameTime);// pretty simple, goes thru a script with a base-timer

                        if (credits.isComplete())
                        {
                            title.resetPlayer();
                            credits.reset();
                            doTransition(ScreenState.Title);
                        }
                        break;

                    case ScreenState.HowToPlay:
                        howToPlay.Update(gameTime);// pretty simple, go thru a slideshow

                        if (howToPlay.isComplete())
                        {
                            title.resetPlayer();
                            howToPlay.reset();
                            doTransition(ScreenState.Title);
                        }
                        break;

                    case ScreenState.HighScores:
                        highScoreDisplay.Update(gameTime);

                        if (highScoreDisplay.isComplete())
                        {
                            title.resetPlayer();
                            doTransition(ScreenState.Title);
                        }
                        break;

                    case ScreenState.Results:
                        results.Update(gameTime);// multiplayer results screen graphical objects animated here

                        if (results.isCompleted())
                        {
                            // On a rematch the match and countdown are reset and a new background
                            // is picked, and the vs screen is skipped.
                            if (results.isRematch())
                            {
                                gameScreen.Reset(this);
                                getReady.Reset();
                                background.loadRandomBackground(); // random Background is loaded during the Game-Start-Countdown
                                doTransition(ScreenState.getReady);
                            } 
                            else // go back to title with load defaults
                            {
                                vs.reset(title.getGrid());
                                title.resetPlayer();
                                doTransition(ScreenState.Title);
                            }

                        }
                        break;

                    case ScreenState.ResultsSP:
                        resultsSP.Update(gameTime);
                        // The single-player scene keeps updating under the results overlay, since
                        // ResultsSP draws it as its backdrop.
                        singlePlayer.Update(gameTime);

                        if (resultsSP.isCompleted())
                        {
                            if (resultsSP.isRematch())
                            {
                                singlePlayer.addPlayer(resultsSP.getPlayer()); // this value is dependent on the last savePlayer-Name that is used when single-player mode begins
                                getReadySP.Reset();
                                doTransition(ScreenState.getReadySP);
                            }
                            else // go back to title with load defaults
                            {
                                title.resetPlayer(); // hack-code type of thing, there's probably a better way to do this, bc it only needs to be called once instead of continuously being checked
                                doTransition(ScreenState.Title);
                            }
                        }
                        break;

                    case ScreenState.SinglePlayer:
                        singlePlayer.Update(gameTime);

                        if (singlePlayer.getGameOver()) // invokes the message to pop up on a Game-Over instance
                        {
                            // Earlier queued scores are cleared before this run's score is added.
                            onlineHighScores.reset(); // reset's prior values associated with online highscores (previously stored-enQ's)
                            onlineHighScores.addHighScore(singlePlayer.getPlayer().getName(), singlePlayer.getScores().score, singlePlayer.getScores().totalRoundsPlayed);
                            resultsSP.addPlayers(singlePlayer.getPlayer(), singlePlayer.getScores());
                            mCurrentScreen = ScreenState.ResultsSP;
                        }
                        else if (GamePad.GetState(singlePlayer.getPlayer().getIndex()).Buttons.Start == ButtonState.Pressed && pausedPlayerState.Buttons.Start == ButtonState.Released)
                        {
                            mPrevScreen = mCurrentScreen;// backup the current / previous screen so we can revert back to it in case THEY WERE WRONG -> FORGIVE/COME BACK AND CONTINUE SCENARIO
                            mCurrentScreen = ScreenState.Pause;
                        }
                        // Updated every frame, even without a pause, so the Pause case reads the
                        // single player's pad.
                        playerThatPaused = singlePlayer.getPlayer().getIndex(); // stores current index in case of a pause invokation, so we can revert back to the controller that invoked it, so all the controller in the pause screen will fail to respond 
                        pausedPlayerState = GamePad.GetState(playerThatPaused);
                        break;
                    case ScreenState.Title:

                            title.Update(gameTime, this); // title has the longest code
                            // The title loop restarts at full volume whenever it is not playing,
                            // including after the countdown fade stopped it.
                            if (instance.State != SoundState.Playing)
                            {
                                instance.Volume = 1;
                                instance.Play();
                            }
                            // the follow block of code checks where the main-selection was on the title, depending if its completed or not, and performs the output of the result
                            if (title.nextAction() == "MultiPlayer" && title.isCompleted())
                            {
                                vs.reset(title.getGrid());
                                vs.addPlayer(title.getPlayer());
                                background.loadRandomBackground(); // gets a background changed while the player are picking out their colors & set-up info
                                mCurrentScreen = ScreenState.Vs;
                            }
                            else if (title.nextAction() == "SinglePlayer" && title.isCompleted())
                            {
                                singlePlayer.addPlayer(title.getPlayer());
                                doTransition(ScreenState.getReadySP);
                            }
                            else if (title.nextAction() == "ScreenSaver" && title.isCompleted())
                            {
                                // A new screensaver is built on every entry from the title's grid,
                                // so it is never null when the Screensaver case runs.
                                screenSaver = new Screen_Screensaver(title.getGrid());
                                mCurrentScreen = ScreenState.Screensaver;
                            }
                            else if (title.nextAction() == "Gallery" && title.isCompleted())
                            {
                                doTransition(ScreenState.Gallery);
                            }
                            else if (title.nextAction() == "Credits" && title.isCompleted())
                            {
                                doTransition(ScreenState.Credits);
                            }
                            else if (title.nextAction() == "HighScores" && title.isCompleted())
                            {
                                highScoreDisplay.reset(title.getIndex()); // online lag added vs offline -> only load scores once per session
                                doTransition(ScreenState.HighScores);
                            }
                            else if (title.nextAction() == "HowToPlay" && title.isCompleted())
                            {
                                doTransition(ScreenState.HowToPlay);
                            }
                        break;
                    case ScreenState.transition:

                        // Only transitions into a countdown fade out the title music. The volume
                        // drops by 0.05 per update, which is about 20 updates from full volume,
                        // and the sound stops once it reaches 0.
                        if (mNextScreen == ScreenState.getReady || mNextScreen == ScreenState.getReadySP)
                        {
                            if (instance.State == SoundState.Playing)
                            {
                                if (instance.Volume > 0)
                                    instance.Volume = MathHelper.Clamp(instance.Volume - 0.05f, 0, 1);
                                else
                                    instance.Stop();
                            }
                        }

                        updateTransition(gameTime);
                        break;

                    case ScreenState.Vs:
                        vs.Update(gameTime, this); // vs screen has everything on it's update unlike the multiplayer mode for some reason

                        if (vs.isCompleted()) // continue to the getReady
                        {
                           gameScreen.addPlayers(vs.getPlayer1(), vs.getPlayer2(), this);
                            doTransition(ScreenState.getReady);
                        }
                        else if (vs.isBack())
                        {
                            title.resetPlayer(); // this prevents the game-mode from going to multiplayer when a back-button is invoked inference with vs screen logic
                            vs.reset(title.getGrid());
                            mCurrentScreen = ScreenState.Title;
                        }
                        break;

                    case ScreenState.getReady:
                        // The match updates during the countdown and starts only when the
                        // countdown completes. getReady is reset afterwards for the next round.
                        gameScreen.Update(gameTime);
                        getReady.Update(gameTime);

                        if (getReady.isCompleted())
                        {
                            gameScreen.Start();
                            mCurrentScreen = ScreenState.GameScreen;
                            getReady.Reset();

                            

                        }

                        break;

                    case ScreenState.getReadySP:
                        singlePlayer.Update(gameTime);
                        getReadySP.Update(gameTime);
                        if (getReadySP.isCompleted())
                        {
                            singlePlayer.Start();
                            mCurrentScreen = ScreenState.SinglePlayer;
                            getReadySP.Reset();
                        }
                        break;

                    case ScreenState.GameScreen:
                        gameScreen.Update(gameTime); // the main screen has it's own implementation that has the other screens in it but it's initialized from here each-gameState -> clean

                        if (gameScreen.isCompleted())
                        {
                            results.addPlayers(gameScreen.getPlayer1(), gameScreen.getPlayer2());
                            mCurrentScreen = ScreenState.Results;
                        }
                        else if (GamePad.GetState(gameScreen.getPlayer1().getIndex()).Buttons.Start == ButtonState.Pressed && pausedPlayerState.Buttons.Start == ButtonState.Released)
                        {
                            mPrevScreen = mCurrentScreen;
                            playerThatPaused = gameScreen.getPlayer1().getIndex();
                            // Vibration is stopped on every signed-in pad so rumble does not carry
                            // on through the pause.
                            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
                            {
                                if (Gamer.SignedInGamers[player] != null)
                                {
                                    GamePad.SetVibration(player, 0, 0);
                                }
                            }
                            mCurrentScreen = ScreenState.Pause;
                          
                        }
                        else if (GamePad.GetState(gameScreen.getPlayer2().getIndex()).Buttons.Start == ButtonState.Pressed && pausedPlayerState.Buttons.Start == ButtonState.Released)
                        {
                            mPrevScreen = mCurrentScreen;
                            playerThatPaused = gameScreen.getPlayer2().getIndex();
                            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
                            {
                                if (Gamer.SignedInGamers[player] != null)
                                {
                                    GamePad.SetVibration(player, 0, 0);
                                }
                            }
                            mCurrentScreen = ScreenState.Pause;

                        }
                        // While playing, this remembers the pad of whichever player last paused.
                        // The next pause's edge check uses that pad's previous state, even for the
                        // other player.
                        pausedPlayerState = GamePad.GetState(playerThatPaused);
                        break;

                    default:
                        break;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Actual drawing performed here: every screen is drawn to a render target first,
        /// which is then drawn scaled and shaken onto the back buffer
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values</param>
        protected override void Draw(GameTime gameTime)
        {
            // Every screen draws into the render target first, so the whole frame can be scaled
            // and shaken as one texture below.
            GraphicsDevice.SetRenderTarget(0, screen);
            GraphicsDevice.Clear(Color.Black);
  
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
                drawScreen(mCurrentScreen);
            spriteBatch.End();


            // The back buffer has to be restored before the target's texture can be drawn to it.
            getGraphicsDevice().SetRenderTarget(0, null);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);

            GraphicsDevice.Clear(Color.Black);
            // The frame is drawn at screenSize scale from screenLoc plus the shake offset. The
            // areas it leaves uncovered stay black from the Clear above.
            spriteBatch.Draw(screen.GetTexture(), this.screenLoc + screenShake, null, Color.White, 0, default(Vector2), screenSize, SpriteEffects.None, .5f);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the given screen state
        /// </summary>
        /// <param name="stIn">As defined by the state-machine in the Screen Display Class</param>
        private void drawScreen(ScreenState stIn)
        {
            switch (stIn)
            {
                case ScreenState.Pause:
                    // The paused screen is drawn underneath, and the text and bar go on top.
                    drawScreen(mPrevScreen);
                    string bufferString = "Paused";
                    Vector2 bufferSize = commitedFont.MeasureString(bufferString);
                    spriteBatch.DrawString(commitedFont, bufferString,
                        new Vector2((BackBufferWidth / 2) - (bufferSize.X / 2), (BackBufferHeight / 2) - (bufferSize.Y / 2)), Color.White);

                    // draw pause text
                    bufferString = "Press 'Back' to Quit";
                    // This vector holds the text width and the target Y, which is half a title
                    // height below centre, not a size.
                    bufferSize = new Vector2(normalFont.MeasureString(bufferString).X, BackBufferHeight / 2 + bufferSize.Y / 2);
                    spriteBatch.DrawString(normalFont, bufferString,
                        new Vector2((BackBufferWidth / 2) - bufferSize.X / 2, bufferSize.Y), Color.White);

                    spriteBatch.Draw(TitleBar,
                        new Vector2(0,
                            BackBufferHeight / 2 - TitleBar.Height / 2 + 20),
                        null, new Color(0,0,0,150), 0, new Vector2(0), 1, SpriteEffects.None, 0.1f);
                    break;
                case ScreenState.WelcomeScreen:
                    GraphicsDevice.Clear(Color.Black);
                    welcome.Draw(spriteBatch);
                    break;

                case ScreenState.Screensaver:
                    GraphicsDevice.Clear(Color.Black);
                    screenSaver.Draw(spriteBatch);
                    break;

                case ScreenState.Gallery:
                    GraphicsDevice.Clear(Color.Black);
                    gallery.Draw(spriteBatch);
                    break;

                case ScreenState.Credits:
                    GraphicsDevice.Clear(Color.Black);
                    credits.Draw(spriteBatch);
                    break;

                case ScreenState.HowToPlay:
                    GraphicsDevice.Clear(Color.Black);
                    howToPlay.Draw(spriteBatch);
                    break;

                case ScreenState.HighScores:
                    GraphicsDevice.Clear(Color.Black);
                    highScoreDisplay.Draw(spriteBatch);
                    break;

                case ScreenState.Results:
                    // Draw the screen portion BEFORE the main-screen:
                    drawScreen(ScreenState.GameScreen);

                    results.Draw(spriteBatch);
                    break;
                case ScreenState.ResultsSP:
                    // Draw the screen portion BEFORE the main-screen:
                    drawScreen(ScreenState.SinglePlayer);

                    resultsSP.Draw(spriteBatch);
                    break;
                case ScreenState.SinglePlayer:
                  
                    // These scenes draw into their own targets, which changes the active target.
                    // Screen is set again and cleared before the scene is composited.
                    singlePlayer.DrawSceneToTexture(GraphicsDevice);
                    GraphicsDevice.SetRenderTarget(0, screen);
                    GraphicsDevice.Clear(Color.Black);
                    singlePlayer.Draw(spriteBatch);
                    break;

                case ScreenState.Title:
                   
                    title.Draw(spriteBatch);
                    break;

                case ScreenState.Vs:
                    vs.DrawSceneToTexture(GraphicsDevice);
                    GraphicsDevice.SetRenderTarget(0, screen);
                    GraphicsDevice.Clear(Color.Black);
                    vs.Draw(spriteBatch);
                    break;

                case ScreenState.getReady:
                    // Draw the screen portion BEFORE the main-screen:
                    drawScreen(ScreenState.GameScreen);

                    getReady.Draw(spriteBatch);
                    break;
                case ScreenState.getReadySP:
                    // Draw the screen portion BEFORE the main-screen:
                    drawScreen(ScreenState.SinglePlayer);

                    getReadySP.Draw(spriteBatch);
                    break;

                case ScreenState.transition:
                    drawTransition();
                    break;

                case ScreenState.GameScreen:
                    gameScreen.DrawSceneToTexture(GraphicsDevice);
                    GraphicsDevice.SetRenderTarget(0, screen);
                    GraphicsDevice.Clear(Color.Black);
                    // Get the Game Screen to draw itself :)
                    gameScreen.Draw(spriteBatch);
                    break;
            }
        }

        /// <summary>
        /// A screen will perform this function before it transitions to another screen.
        /// It will first indicate a transition is about to occur, then update itself.
        /// </summary>
        /// <param name="stateIn"></param>
        private void doTransition(ScreenState stateIn)
        {
            // The hold timer restarts for every transition. The fade direction and alpha keep
            // whatever values the last transition left, which is fadeOut true and alpha 0.
            transitionCurrentTime = new TimeSpan(0, 0, 0);
            // The screen being left is kept so drawTransition can keep drawing it while the
            // overlay darkens.
            mPrevScreen = mCurrentScreen;
            mCurrentScreen = ScreenState.transition;
            mNextScreen = stateIn;
        }

        /// <summary>
        /// Is called once on every update while a transition is running
        /// </summary>
        /// <param name="gameTime"></param>
        private void updateTransition(GameTime gameTime)
        {
            // The hold phase only starts once alpha is exactly 255. With steps of 20 from 254, the
            // clamp lands the value on 255 after one frame, so the screen stays fully black for
            // about two seconds before fading back in.
            if(transitionScreenColor.A == 255)
            {
                if (transitionCurrentTime <= transitionTimeToWait)
                {
                    transitionCurrentTime += gameTime.ElapsedGameTime;
                }
                else
                    fadeOut = false;
            }
            if (fadeOut)
                transitionScreenColor.A = (byte)MathHelper.Clamp(transitionScreenColor.A + 20, 0, 255);
            else if (!fadeOut)
                transitionScreenColor.A = (byte)MathHelper.Clamp(transitionScreenColor.A - 20, 0, 255);

            // The next screen becomes current only once the overlay is fully clear again. fadeOut
            // is set back to true here so the next doTransition starts with a fade to black.
            if (fadeOut == false && transitionScreenColor.A == 0)
            {
                fadeOut = true;
                mCurrentScreen = mNextScreen;
            }
        }

        private void drawTransition()
        {
            // While fading out, the screen being left shows under the overlay. While fading in,
            // the destination screen shows instead, so the swap happens while the overlay is fully
            // black.
            if (fadeOut)
                drawScreen(mPrevScreen);
            else
                drawScreen(mNextScreen);
            // The overlay is drawn last with the current alpha, over whichever screen was drawn
            // above.
            spriteBatch.Draw(transitionScreen, new Vector2(0, 0), transitionScreenColor);
        }
    }

}
