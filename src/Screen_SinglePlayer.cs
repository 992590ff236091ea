using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace PuzzleFighter
{
    class Screen_SinglePlayer
    {
        private const int MAX_LIVES = 3;

        private const int ROUNDS_BEFORE_TARGET_UP = 4;

        /* Amount of gems left to match */
        private int target;

        /* Amount of lives left */
        private int lives;

        /* Which round were in */
        private int round;

        /* default time given to complete a round */
        private TimeSpan defaultTime;

        /* Countdown */
        private TimeSpan timeRemaining;

        /* How much time has passed (when at 0 the next round starts) */
        private TimeSpan timePast;

        private Player player;

        private SpriteFont normalFontLarge;

        private bool gameOver;

        /* Play this sound when the timer is low enough */
        private SoundEffect clock;

        /* Play when you lose a life */
        private SoundEffect removeLife;

        /* When the next round starts play this sound */
        private SoundEffect recordScratch;

        /* When the next background is loaded play this sound */
        private SoundEffect whoosh;

        private Random rand = new Random();

        /* Control clock ticking */
        private int prevSeconds;

        /* Player's stats backgrorund */
        private Texture2D PlayerStats;

        /* Game stats background */
        private Texture2D gameStats;

        /* Background color for stats */
        private Color alpha;

        /* Where to display stats */
        private Rectangle statsLoc;

        /* The timer starts when the player is ready */
        private bool startTime = false;

        /* Controls looping of the song */
        private SoundEffect singleBGM;
        private SoundEffectInstance instance;
        private bool playSong;

        /* Have to make this a global in order for the player's
           and game's draw methods to work better together. */
        private bool targetUp;

        /* Keeps track of the game statistics */
        private Player_Score thisGameScores;

        /* Background */
        private Background background;

        private CuBlocks root;

        /* Have the computer avatar get sad and happy */
        public enum AvatarState
        {
            Happy,
            Sad,
            Idle
        };

        private Avatar avatar;
        private RenderTarget2D renderTarget;
        private AvatarDescription avatarDesc;
        private AvatarRenderer avatarRenderer;
        private AvatarAnimation avatarAnimation;
        private AvatarState currentState;
        private bool avatarImageLoaded;
        private AvatarBlendedAnimation blendedAnimation;
        private AvatarAnimation[] happy;
        private AvatarAnimation[] sad;
        private AvatarAnimation[] idle;
        private AvatarAnimation wave;
        private Texture2D avatarImage;

        public Screen_SinglePlayer(ContentManager Content, SpriteFont normalFontLargeIn, CuBlocks rootIn, Background backgroundIn)
        {
            background = backgroundIn;
           
            wave = new AvatarAnimation(AvatarAnimationPreset.Wave);
            avatarAnimation = wave;
            blendedAnimation = new AvatarBlendedAnimation(avatarAnimation);

            root = rootIn;

            //Load font for the timer
            normalFontLarge = normalFontLargeIn;

            target = 4;
            round = 0;

            //Timer
            defaultTime = new TimeSpan(0, 0, 0, 9, 999);
            timePast = new TimeSpan(0, 0, 0);

            //Load sounds
            clock = Content.Load<SoundEffect>("Sounds\\clock");
            recordScratch = Content.Load<SoundEffect>("Sounds\\recordScratch");
            removeLife = Content.Load<SoundEffect>("Sounds\\removeLife");
            whoosh = Content.Load<SoundEffect>("Sounds\\whoosh");

            //Player's score/info
            PlayerStats = Content.Load<Texture2D>("Backgrounds\\TitleBar");
            gameStats = Content.Load<Texture2D>("Misc\\gameStats");
            // Seeding prevSeconds with the starting second means no tick plays on the first frame.
            prevSeconds = defaultTime.Seconds;
            alpha = new Color(0, 0, 0, 150);

            //Background song
            singleBGM = Content.Load<SoundEffect>("Songs\\SinglePlayerMusic");
            instance = singleBGM.CreateInstance();
            instance.IsLooped = true;

            playSong = false;

            targetUp = false;

            thisGameScores = new Player_Score();
            background = new Background(Content);

            renderTarget = new RenderTarget2D(root.getGraphicsDevice(), root.getGraphicsDevice().PresentationParameters.BackBufferWidth, 
                root.getGraphicsDevice().PresentationParameters.BackBufferHeight, 1, root.getGraphicsDevice().PresentationParameters.BackBufferFormat);

            avatarImageLoaded = false;

            loadAnimations();
        }

        private void loadAnimations()
        {
            happy = new AvatarAnimation[2];
            happy[0] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            happy[1] = new AvatarAnimation(AvatarAnimationPreset.Clap);

            sad = new AvatarAnimation[6];
            sad[0] = new AvatarAnimation(AvatarAnimationPreset.FemaleAngry);
            sad[1] = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
            sad[2] = new AvatarAnimation(AvatarAnimationPreset.FemaleShocked);
            sad[3] = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
            sad[4] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
            sad[5] = new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);

            idle = new AvatarAnimation[8];
            idle[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            idle[1] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            idle[2] = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            idle[3] = new AvatarAnimation(AvatarAnimationPreset.Stand3);
            idle[4] = new AvatarAnimation(AvatarAnimationPreset.Stand4);
            idle[5] = new AvatarAnimation(AvatarAnimationPreset.Stand5);
            idle[6] = new AvatarAnimation(AvatarAnimationPreset.Stand6);
            idle[7] = new AvatarAnimation(AvatarAnimationPreset.Stand7);
        }

        public void Start()
        {
            gameOver = false;
        }

        /* Stop playing the background music */
        public void stopMusic()
        {
            if (instance.State == SoundState.Playing)
            {
                instance.Stop();
            }
        }

        /* return all scores in a Player_Score */
        public Player_Score getScores()
        {
            return thisGameScores;
        }

        /* start a new single player game */
        public void addPlayer(Player playerIn)
        {
            avatarImage = null;

            player = playerIn;

            //Don't start until ready
            startTime = false;

            thisGameScores = new Player_Score();

            target = 4;
            round = 0;
            thisGameScores.score = 0;
     
            // gameOver starts true so player.Update and the countdown stay idle until Start clears
            // it.
            gameOver = true;

            lives = MAX_LIVES;

            timeRemaining = defaultTime;
            timePast = new TimeSpan(0, 0, 0);

            int width = 270;

            // The stats panel sits 150 px right of screen centre and matches the grid's top edge
            // and height.
            statsLoc = new Rectangle(CuBlocks.BackBufferWidth / 2 + 150, player.getGrid().getGridSize().Y
                , width, player.getGrid().getGridSize().Height);

            playSong = false;

            targetUp = false;

            MediaPlayer.IsRepeating = true;

            player.getGrid().Reset();

            /* Reset avatar image */
            LoadAvatar();

            /* Reset avatar animations */
            avatarAnimation = wave;
            avatarAnimation.CurrentPosition = TimeSpan.Zero;
        }

        public Player getPlayer()
        {
            return player;
        }

        /* Draw stats for player and game */
        public void Draw(SpriteBatch spriteBatch)
        {
            background.Draw(spriteBatch);

            player.Draw(spriteBatch, targetUp);

            //Player Info background
            spriteBatch.Draw(PlayerStats, statsLoc, new Rectangle(0, 0, 0, 0), alpha, 0, new Vector2(), SpriteEffects.None, .5f);

            //Game Stats
            spriteBatch.Draw(gameStats, new Vector2(statsLoc.X + 10, statsLoc.Y + 8), null, Color.White, 0, new Vector2(), 1f, SpriteEffects.None, .49f);

            //Timer
            string timer;
            if (startTime)
                timer = timeRemaining.Seconds.ToString();
            else
                timer = "Wait";
            
            int x = statsLoc.X + CuBlocks.DefaultOffset * 2;
            int y = statsLoc.Y + CuBlocks.DefaultOffset;
            float scale = .6f;

            // The third line shows progress as score/target, for example "3/5".
            string[] stats = new string[] {thisGameScores.score.ToString(), timer, player.getScore() + "/" + target};
            for(int i = 0; i < stats.Length; i++)
            {
                spriteBatch.DrawString(normalFontLarge, stats[i], new Vector2(x, y), Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, .45f);
                // Each line moves down by the font height plus 20 px, all scaled by 0.6.
                y += (int)((normalFontLarge.MeasureString(stats[i]).Y + 20)*scale);
            }

            y += 10;
            x += 25;
            // One gamer picture is drawn per remaining life, side by side at 0.6 scale.
            for(int i = 0; i < lives; i++)
            {
                spriteBatch.Draw(player.getProfile().GamerPicture, new Vector2(x, y), null, Color.White, 0, new Vector2(), scale, SpriteEffects.None, .45f);
                x += (int)((player.getProfile().GamerPicture.Width + CuBlocks.DefaultOffset) * scale);
            }

            if (avatarImage != null)
            {
                float avatarScale = .4f;
                // The avatar image is placed below the row of lives, moved 40 px up.
                y += player.getProfile().GamerPicture.Height + CuBlocks.DefaultOffset;
                spriteBatch.Draw(avatarImage, new Rectangle(CuBlocks.BackBufferWidth / 2 + 20, y - 40,
                    (int)(avatarImage.Width*avatarScale), (int)(avatarImage.Height*avatarScale)), null, Color.White, 0, new Vector2(), SpriteEffects.None, .39f);
                
            }
            
        }

        public bool getGameOver()
        {
            return gameOver;
        }

        public void DrawSceneToTexture(GraphicsDevice graphicsDevice)
        {
            // The avatar is drawn to an offscreen target. Its texture becomes avatarImage, which
            // Draw scales to 0.4.
            if (avatarImageLoaded)
            {
                // Set the render target.
                graphicsDevice.SetRenderTarget(0, renderTarget);

                // Clear the backbuffer.
                graphicsDevice.Clear(new Color(0, 0, 0, 0));

                // Draw the avatar.
                var bones = blendedAnimation.BoneTransforms;
                var expression = blendedAnimation.Expression;

                avatarRenderer.Draw(bones, expression);

                // Draw the scene a second time to eliminate the ghost image when the avatar is rotated
                avatarRenderer.Draw(bones, expression);

                // Reset the render target.
                graphicsDevice.SetRenderTarget(0, null);

                // The texture shares the render target's memory, so it is refreshed every time
                // this method runs.
                avatarImage = renderTarget.GetTexture();
                
            }
        }

        private AvatarAnimation RandomCelebration()
        {
            return happy[rand.Next(happy.Length)];
        }

        private AvatarAnimation RandomLifeLost()
        {
            return sad[rand.Next(sad.Length)];
        }

        private AvatarAnimation RandomIdle()
        {
            return idle[rand.Next(idle.Length)];
        }

        private void LoadAvatar()
        {
            avatar = player.getAvatar();
            avatarDesc = player.getAvatar().getDescription();

            // An invalid description falls back to a random avatar so that something is still
            // drawn.
            if (!avatarDesc.IsValid)
            {
                avatarDesc = AvatarDescription.CreateRandom();
            }

            // the renderer of the last game is released before a new one is built
            if (avatarRenderer != null)
                avatarRenderer.Dispose();
            avatarRenderer = new AvatarRenderer(avatarDesc, true);

            avatarAnimation.CurrentPosition = TimeSpan.Zero;

            currentState = AvatarState.Happy;

            // The avatar is turned 180 degrees to face the camera, which sits 2.25 units in front
            // at a height of 0.75.
            avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(180));

            avatarRenderer.Projection =
                Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45),
                    root.getGraphicsDevice().Viewport.AspectRatio, .01f, 200);

            avatarRenderer.View =
                Matrix.CreateLookAt(new Vector3(0, .75f, 2.25f),
                    new Vector3(0, .75f, 0), Vector3.Up);
            
        }

        /* Update scores, changes target when needed */
        public void Update(GameTime gameTime)
        {
            //If player 1 disconnects, return to main menu
            if (SignedInGamer.SignedInGamers[player.getIndex()] == null || SignedInGamer.SignedInGamers[player.getIndex()].Gamertag != player.getName())
            {
                root.quitToTitle();
            }

            // The renderer is built only once the player has finished loading. avatarImageLoaded
            // also enables DrawSceneToTexture.
            if (!player.stillLoading() && !avatarImageLoaded)
            {
                avatarImageLoaded = true;
                LoadAvatar();
            }
            
            // When any one-shot animation finishes, a random idle pose is picked and the state
            // becomes Idle.
            if (avatarAnimation.CurrentPosition == avatarAnimation.Length)
            {
                avatarAnimation = RandomIdle();
                avatarAnimation.CurrentPosition = TimeSpan.Zero;
                blendedAnimation.Play(avatarAnimation);
                currentState = AvatarState.Idle;
                
            }

            // avatarRenderer stays null until LoadAvatar has run, so the animation does not
            // advance before then.
            if (avatarRenderer != null && avatarRenderer.IsLoaded)
            {
                // Update blended avatar animations.
                blendedAnimation.Update(gameTime.ElapsedGameTime, false);
            }
            

            //------------------------------------------------------------------------
            //                       Block Grid
            //------------------------------------------------------------------------

            if (player.Update(gameTime, gameOver))
            {
                // The first time player.Update reports true, the round timer starts.
                if (!startTime)
                    startTime = true;
            }

            //Update the animations in the foreground and background
            background.Update();
           
            if (!gameOver)
            {
                //------------------------------------------------------------------------
                //                       Alter Timer
                //------------------------------------------------------------------------

                if (startTime)
                {
                    timeRemaining -= gameTime.ElapsedGameTime;
                }

                // playSong keeps the looping music from being restarted every frame. It is cleared
                // on game over and in addPlayer.
                if (!playSong)
                {
                    instance.Play();
                    playSong = true;
                }
            }


            //------------------------------------------------------------------------
            //                     Clean Up and Keep Track
            //------------------------------------------------------------------------

            //Commit when timeRemaining == 0
            if (timeRemaining.Seconds <= 0 && timeRemaining.Milliseconds <= 0 && !player.isCommitted())
            {
                player.commit();
                root.ShakeScreen();

                // Stopping the clock here keeps timeRemaining at its committed value while the
                // half-second pause runs.
                startTime = false;
                thisGameScores.totalRoundsPlayed++;
            }

            //Draw cursor as ready when reach target, show red until done
            if (player.getGrid().cursor.getColorCode() == Color.Red && player.getScore() >= target)
            {
                player.getGrid().setCursor(Color.LightGreen, .5f);
                
                // The state check keeps a celebration from restarting every frame while the cursor
                // flips, and stops a second one starting once the avatar is already happy.
                if(currentState != AvatarState.Happy)
                {
                    avatarAnimation = RandomCelebration();
                    avatarAnimation.CurrentPosition = TimeSpan.Zero;
                    blendedAnimation.Play(avatarAnimation);
                    currentState = AvatarState.Happy;
                }
            }
            else if (player.getGrid().cursor.getColorCode() == Color.LightGreen && player.getScore() < target)
            {
                player.getGrid().setCursor(Color.Red, 0f);
            }

            //After commiting, wait a moment to give player a chance to look at the board then
            //reset everything.
            if (player.isCommitted())
            {
                //pause for half a second before resetting 
                timePast += gameTime.ElapsedGameTime;

                //Before the round that raises the target, change the background
                if (round == ROUNDS_BEFORE_TARGET_UP - 1 && !targetUp)
                {
                    targetUp = true;
                    background.nextBackground();
                    whoosh.Play(.3f, 0, 0);
                }

                //Stop vibration after 300 milliseconds
                if (timePast.Milliseconds >= 300)
                {
                    player.stopVibration();
                }

                // The reset happens once about 500 ms have passed since the commit. Everything
                // below runs once per round, because timePast and the committed state are cleared
                // afterwards.
                if (timePast.Milliseconds >= 500)
                {
                    round++;

                    //Avatar Animation (new animation each round lost)
                    if (player.getScore() < target)
                    {
                        lives--;

                        avatarAnimation = RandomLifeLost();
                        avatarAnimation.CurrentPosition = TimeSpan.Zero;
                        blendedAnimation.Play(avatarAnimation);
                        currentState = AvatarState.Sad;

                        removeLife.Play(.5f, 0, 0);

                        // Lives only reach zero here, one at a time. gameOver then stops the timer
                        // and the music, and player.Update receives the flag.
                        if(lives == 0)
                        {
                            instance.Stop();
                            playSong = false;

                            recordScratch.Play(.4f, 0, 0);
                            player.stopVibration();

                            gameOver = true;
                        }
                    }
                    else
                    {
                        avatarAnimation = RandomCelebration();
                        avatarAnimation.CurrentPosition = TimeSpan.Zero;
                        blendedAnimation.Play(avatarAnimation);
                        currentState = AvatarState.Happy;
                    }

                    //Every four rounds increase the target score
                    if (round == ROUNDS_BEFORE_TARGET_UP)
                    {
                        round = 0;
                        target++;
                    }

                    // The round score is added before removeGems, which resets the player's score.
                    thisGameScores.score += player.getScore();

                    //Reset Block Grid, start a new round
                    timePast = new TimeSpan(0, 0, 0);
                    timeRemaining = defaultTime;

                    if (targetUp)
                        targetUp = false;

                    //Will do what's needed in player (reset score, increase speed, etc)
                    player.removeGems();
                }
            }

            //Play clock ticking when only three seconds left
            if (prevSeconds != timeRemaining.Seconds)
            {
                if (timeRemaining.Seconds < 3 && player.getScore() < target)
                    clock.Play();

                prevSeconds = timeRemaining.Seconds;
            }
        }
    }
}
