/*
 * Runs one head-to-head match. Each frame it checks that both signed-in gamers are still there and
 * counts down a round timer of just under ten seconds. When the timer runs out, both players are
 * forced to commit. The higher scorer is then handed to World3D, which plays out attacks on the
 * other player. addPlayers must run before Update or Draw, because it stores the players and
 * creates the World3D; Start then turns on controls and music. Reset rebuilds the world for a
 * rematch. Draw lays out the background, the fighters, two score boxes coloured by who leads, and
 * the seconds left.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleFighter
{
    class Screen_Game
    {
        private Player player1;
        private Player player2;

        private int screenWidth;
        private string winner;

        private SpriteFont commitedFont;
        private SpriteFont normalFont;
        private SpriteFont normalFontLarge;

        /// <summary>
        /// A round lasts 9.999 seconds, so the Seconds shown on screen starts at 9, not 10.
        /// </summary>
        private TimeSpan DEFAULT_TIME = new TimeSpan(0, 0, 0, 9, 999);

        private TimeSpan currentTime;
        /// <summary>
        /// Adds up time after both players have committed; the round is resolved only once its
        /// millisecond part reaches 500.
        /// </summary>
        private TimeSpan timePast;

        /// <summary>
        /// Scores last seen during live play, so stances are only recomputed when a score changes.
        /// </summary>
        private int prevPlayer1Score = 0;
        private int prevPlayer2Score = 0;

        private Texture2D time;

        private World3D world3d;

        private ContentManager content;

        private CuBlocks root;

        /// <summary>
        /// False until Start and false again once the world reports game over. It gates the
        /// countdown and stance changes, and its inverse tells Player.Update whether input is
        /// locked.
        /// </summary>
        private bool controlsActive;

        private Background background;

        private SoundEffect song;
        /// <summary>
        /// A looping instance at half volume; it is stopped on game over and on Reset, and played
        /// again by Start.
        /// </summary>
        private SoundEffectInstance instance;

        public Screen_Game(ContentManager contentIn, int screenWidthIn, SpriteFont commitedFontIn, SpriteFont normalFontIn, CuBlocks rootIn, Background backgroundIn)
        {
            root = rootIn;
            content = contentIn;

            screenWidth = screenWidthIn;

            commitedFont = commitedFontIn;
            normalFont = normalFontIn;

            currentTime = DEFAULT_TIME;
            timePast = new TimeSpan(0, 0, 0);

            time = content.Load<Texture2D>(@"Misc\Time");
            normalFontLarge = content.Load<SpriteFont>(@"Fonts\NormalFontLarge");

            background = backgroundIn;

            song = content.Load<SoundEffect>("Songs\\TerminalBrainFunk");

            instance = song.CreateInstance();
            instance.IsLooped = true;
            instance.Volume = 0.5f;
        }

        public void addPlayers(Player player1In, Player player2In, CuBlocks ownerIn)
        {
            // Controls stay off until Start, so the timer does not tick while a new match is being
            // set up.
            controlsActive = false;
            currentTime = DEFAULT_TIME;
            player1 = player1In;
            player2 = player2In;
            world3d = new World3D(player1, player2, content, normalFont, ownerIn);

            background.loadRandomBackground();
        }

        private void checkForNewStance(Player player, Player otherPlayer)
        {
            // Each player's next stance is chosen from the opponent's current score.
            player.setNextStance(otherPlayer.getScore());
        }

        public void Reset(CuBlocks owner)
        {
            player1.Reset(owner);
            player2.Reset(owner);
            currentTime = DEFAULT_TIME;
            timePast = new TimeSpan(0, 0, 0);

            // A fresh World3D resets the game-over flag and the hit sequence for the rematch.
            world3d = new World3D(player1, player2, content, normalFont, owner);

            if(instance.State == SoundState.Playing)
                instance.Stop();
        }

        public void DrawSceneToTexture(GraphicsDevice graphicsDevice)
        {
            player1.getAvatar().DrawSceneToTexture(graphicsDevice);
            player2.getAvatar().DrawSceneToTexture(graphicsDevice);
        }

        public void Start()
        {
            controlsActive = true;
            instance.Play();

            player1.getAvatar().setMad();
            player2.getAvatar().setWave();
        }

        public void Update(GameTime gameTime)
        {
            // Quits to the title if either pad's profile has signed out or now has a different
            // gamertag. The rest of this frame still runs after the call.
            if (Gamer.SignedInGamers[player1.getIndex()] == null ||
                Gamer.SignedInGamers[player2.getIndex()] == null ||
                Gamer.SignedInGamers[player1.getIndex()].Gamertag != player1.getName() ||
                Gamer.SignedInGamers[player2.getIndex()].Gamertag != player2.getName())
                root.quitToTitle();

            background.Update();

            // Stances follow score changes only during live play, and the stored scores are
            // refreshed so this runs once per change.
            if ((player1.getScore() != prevPlayer1Score || player2.getScore() != prevPlayer2Score) && controlsActive)
            {
                checkForNewStance(player1, player2);
                checkForNewStance(player2, player1);

                prevPlayer1Score = player1.getScore();
                prevPlayer2Score = player2.getScore();
            }

            world3d.Update(gameTime);

            // Clearing controlsActive in the same step makes this stop the music only once per
            // game over.
            if (world3d.getGameOver() && controlsActive)
            {
                controlsActive = false;
                instance.Stop();
            }

            player1.Update(gameTime, !controlsActive);
            player2.Update(gameTime, !controlsActive);

            if(controlsActive)
            {
                // Ticks the round clock down by the frame time only while controls are active.
                currentTime -= gameTime.ElapsedGameTime;

                // Fires once both the seconds and milliseconds parts are at or below zero and not
                // everyone has committed. For example, 1 ms past the limit gives Seconds 0 and
                // Milliseconds -1, so both checks pass. Both players are committed, and the screen
                // shakes.
                if (currentTime.Seconds <= 0 && currentTime.Milliseconds <= 0 && !(player1.isCommitted() && player2.isCommitted()))
                {
                    player1.commit();
                    player2.commit();

                    root.ShakeScreen();
                }

                // Once both players have committed, the result waits until timePast's millisecond
                // part reaches 500.
                if(player1.isCommitted() && player2.isCommitted())
                {
                    timePast += gameTime.ElapsedGameTime;
                    // The higher scorer attacks. playOutMoves spreads that score as damage over up
                    // to six hits on the other player. The clock, gems and stances are then reset
                    // for the next round.
                    if(player1.getScore() > player2.getScore() && timePast.Milliseconds >= 500)
                    {
                        world3d.playOutMoves(player1, player2);
                        timePast = new TimeSpan(0, 0, 0);
                        currentTime = DEFAULT_TIME;

                        player1.removeGems();
                        player2.removeGems();

                        winner = player1.getName();

                        player1.setStance();
                        player2.setStance();                        
                    }
                    else if(player1.getScore() < player2.getScore() && timePast.Milliseconds >= 500)
                    {
                        world3d.playOutMoves(player2, player1);
                        timePast = new TimeSpan(0, 0, 0);
                        currentTime = DEFAULT_TIME;

                        player1.removeGems();
                        player2.removeGems();

                        winner = player2.getName();

                        player1.setStance();
                        player2.setStance();                           
                    }
                    else if(timePast.Milliseconds >= 500)
                    {
                        timePast = new TimeSpan(0, 0, 0);
                        currentTime = DEFAULT_TIME;

                        player1.removeGems();
                        player2.removeGems();

                        player1.setStance();
                        player2.setStance();

                        if (player1.getLife() > player2.getLife())
                        {
                            player1.getAvatar().setClap();
                            player2.getAvatar().setCry();
                        }
                        else if (player2.getLife() > player1.getLife())
                        {
                            player2.getAvatar().setClap();
                            player1.getAvatar().setCry();
                        }
                    }
                }
            }
        }

        public bool isCompleted()
        {
            return world3d.getCompleted();
        }

        public Player getPlayer1()
        {
            return player1;
        }

        public Player getPlayer2()
        {
            return player2;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            background.Draw(spriteBatch);

            // The timer box is centred horizontally, 50 pixels from the top. The score boxes sit
            // one box width plus twice CuBlocks.DefaultOffset to its left and right.
            int start = screenWidth / 2 - time.Width / 2;
            int height = 50;

            world3d.Draw(spriteBatch);

            player1.Draw(spriteBatch);
            player2.Draw(spriteBatch);

           spriteBatch.Draw(time, new Vector2(start, height), null, Color.White, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);

           // The leader's box is light green and the trailing player's box is red; a tie paints
           // both boxes yellow.
           if (player1.getScore() < player2.getScore())
           {
               spriteBatch.Draw(time, new Vector2(start - (time.Width + CuBlocks.DefaultOffset * 2), height), null, Color.Red, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);
               spriteBatch.Draw(time, new Vector2(start + (time.Width + CuBlocks.DefaultOffset * 2), height), null, Color.LightGreen, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);
           }
           else if (player1.getScore() > player2.getScore())
           {
               spriteBatch.Draw(time, new Vector2(start - (time.Width + CuBlocks.DefaultOffset * 2), height), null, Color.LightGreen, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);
               spriteBatch.Draw(time, new Vector2(start + (time.Width + CuBlocks.DefaultOffset * 2), height), null, Color.Red, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);
           }
           else if (player1.getScore() == player2.getScore())
           {
               spriteBatch.Draw(time, new Vector2(start - (time.Width + CuBlocks.DefaultOffset * 2), height), null, Color.Yellow, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);
               spriteBatch.Draw(time, new Vector2(start + (time.Width + CuBlocks.DefaultOffset * 2), height), null, Color.Yellow, 0, new Vector2(0), 1f, SpriteEffects.None, 0.46f);
           }
            
            // Centres the score inside its box: half the box size minus half the measured text
            // size.
            int xPos = time.Width / 2 - (int)(normalFont.MeasureString(player1.getScore().ToString()).X / 2);
            int yPos = time.Height / 2 - (int)(normalFont.MeasureString(player1.getScore().ToString()).Y / 2);

            spriteBatch.DrawString(normalFont, player1.getScore().ToString(), new Vector2(start - (time.Width + CuBlocks.DefaultOffset * 2) + xPos, height + yPos), Color.Black, 0, new Vector2(0), 1f, SpriteEffects.None, 0.45f);

            xPos = time.Width / 2 - (int)(normalFont.MeasureString(player2.getScore().ToString()).X / 2);
            yPos = time.Height / 2 - (int)(normalFont.MeasureString(player2.getScore().ToString()).Y / 2);

            spriteBatch.DrawString(normalFont, player2.getScore().ToString(), new Vector2(start + (time.Width + CuBlocks.DefaultOffset * 2) + xPos, height + yPos), Color.Black, 0, new Vector2(0), 1f, SpriteEffects.None, 0.45f);

            // start is reused as the width of the seconds text, so the number is centred on screen
            // at a height of 40.
            start = (int)normalFontLarge.MeasureString(currentTime.Seconds.ToString()).X;
            height = 40;

            spriteBatch.DrawString(normalFontLarge, currentTime.Seconds.ToString(), new Vector2(screenWidth / 2 - start / 2, height), Color.Black, 0, new Vector2(0), 1f, SpriteEffects.None, 0.45f);
        }
    }
}
