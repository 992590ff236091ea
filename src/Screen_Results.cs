/*
 * Runs the end-of-match results sequence in stages, one per Update branch. A dark bar grows from
 * the screen's middle, the winner's name shows on it for a second, and the bar then slides up and
 * enlarges. After that, each player's win or loss is saved, looped music starts, and both gamer
 * pictures are drawn with the session tally. addPlayers must be called before each showing, since
 * it rewinds the stages, picks the winner and adds a point to that player's session score. Once
 * the bar settles, an A or B press on either pad ends the screen, and the caller reads isCompleted
 * and isRematch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PuzzleFighter
{
    class Screen_Results
    {
        #region Initialization

        Player player1, player2;
        SpriteFont Header, normalFont;
        String winningText;
        Texture2D TitleBar;
        Rectangle TitleBarArea;
        TimeSpan timePast, timeToWait;
        /// <summary>
        /// targetSize is the Y the bar's top edge rises to. stringHeight is how tall the bar grows
        /// in its first stage.
        /// </summary>
        int targetSize, stringHeight;
        bool showScores, completed, rematch, showWinner;
        ButtonsDisplay buttons;
        SoundEffect singleBGM;
        SoundEffectInstance instance;

        Vector2 centre = new Vector2(CuBlocks.BackBufferWidth / 2, CuBlocks.BackBufferHeight / 2);

        // constructor
        public Screen_Results(ContentManager content, SpriteFont HeaderIn, 
            SpriteFont normalFontIn, SpriteFont smallNormalIn)
        {
            // load up the titlebar
            TitleBar = content.Load<Texture2D>("Backgrounds\\TitleBar");

            // copy the fonts
            Header = HeaderIn;
            normalFont = normalFontIn;

            timeToWait = new TimeSpan(0, 0, 1);
            targetSize = 190;

            buttons = new ButtonsDisplay(content, "Rematch", "Back", smallNormalIn);

            // load music
            singleBGM = content.Load<SoundEffect>("Songs\\results");
            // The instance loops until a button press stops it, and each showing restarts it with
            // Play.
            instance = singleBGM.CreateInstance();
            instance.IsLooped = true;
        }

        // copy the players in
        public void addPlayers(Player player1In, Player player2In)
        {
            timePast = new TimeSpan(0);
            stringHeight = (int)normalFont.MeasureString("Wins!!").Y;

            // The bar starts as a zero-height strip across the full width at the vertical centre,
            // giving the first Update stage something to grow.
            TitleBarArea = new Rectangle(0, CuBlocks.BackBufferHeight / 2, CuBlocks.BackBufferWidth, 0);

            // regenerate the buttons text
            buttons.resetText();

            // reset the states
            completed = false;
            showWinner = false;
            showScores = false;
            rematch = false;

            // copy in the players
            player1 = player1In;
            player2 = player2In;

            // create the text
            if (player1.isAlive() == true)
            {
                // Player1 wins whenever still alive. Otherwise, including when both are out of
                // life, the win text and session point go to player2.
                winningText = player1.getName() + " Wins";
                player1.thisSessionScore++;
            }
            else
            {
                winningText = player2.getName() + " Wins";
                player2.thisSessionScore++;
            }
        }

        #endregion

        #region Updates

        public void Update(GameTime gameTime)
        {
            // Each call grows the height by 1 and then by 10, so by 11 per call until clamped at
            // stringHeight. For a height of 40 it goes 11, 22, 33, 40, re-centring Y each time so
            // the bar opens from the middle.
            if (TitleBarArea.Height < stringHeight)
            {
                // expand the title bar vertically
                TitleBarArea.Height++;
                TitleBarArea.Height = (int)MathHelper.Clamp(TitleBarArea.Height += 10, 0, stringHeight);
                TitleBarArea.Y = (CuBlocks.BackBufferHeight / 2) - (TitleBarArea.Height / 2);
            }
            else if (timePast <= timeToWait)
            {
                // if the display only shows the text for a certain amount of time

                // if it's yet to show the wins
                if (showWinner == false)
                {
                    // show the winner
                    showWinner = true;
                }

                // The winner shows from the first call of this stage, and the stage ends once the
                // total exceeds one second.
                timePast = timePast + gameTime.ElapsedGameTime;
            }
            else if (TitleBarArea.Y != targetSize)
            {
                // move up titlebar
                TitleBarArea.Y = (int)MathHelper.Clamp(TitleBarArea.Y -= 20, targetSize, CuBlocks.BackBufferHeight);
                // The top rises 20 per call, clamped at targetSize, while the height grows 40 per
                // call, capped so the bar stops at the screen bottom once the top arrives. The
                // stage ends on Y alone, leaving the height wherever it got to.
                TitleBarArea.Height = (int)MathHelper.Clamp(TitleBarArea.Height += 40, 0, CuBlocks.BackBufferHeight - targetSize);
            }
            else if (showScores == false)
            {
                // save player's scores
                player1.saveScores();
                // Each save asks that player's pad for a storage device on first use, then records
                // a win if the player still has life and a loss otherwise.
                player2.saveScores();

                // show the results
                instance.Play();
                // Setting showScores sends every later call to the button stage, so the saves and
                // Play happen once per showing.
                showScores = true;
            }
            else if (showScores == true)
            {
                // update the buttons
                buttons.Update(player1.getIndex(), gameTime);
                buttons.Update(player2.getIndex(), gameTime);

                // check to see if a rematch has been requested
                if (GamePad.GetState(player1.getIndex()).Buttons.A == ButtonState.Pressed ||
                    GamePad.GetState(player2.getIndex()).Buttons.A == ButtonState.Pressed)
                {
                    // we are done
                    completed = true;
                    // A is tested before B, so pressing both in one frame gives a rematch. The
                    // current pad state is read rather than a new press, so a button already held
                    // when this stage begins ends it at once.
                    rematch = true;
                    instance.Stop();
                }

                // check to see if a exit has been requested
                else if (GamePad.GetState(player1.getIndex()).Buttons.B == ButtonState.Pressed ||
                    GamePad.GetState(player2.getIndex()).Buttons.B == ButtonState.Pressed)
                {
                    // we are done
                    completed = true;
                    rematch = false;
                    instance.Stop();
                }
            }
        }

        // check state
        public bool isCompleted()
        {
            return completed;
        }

        public bool isRematch()
        {
            return rematch;
        }

        #endregion Updates

        #region Drawing

        public void Draw(SpriteBatch spriteBatch)
        {
            // draw the title bar
            spriteBatch.Draw(TitleBar, TitleBarArea, null, 
                new Color(0, 0, 0, 180), 0, new Vector2(0, 0), 
                SpriteEffects.None, 0.4f);

            //Calcuate the position of the string
            int sizeX = (int)normalFont.MeasureString(winningText).X;

            // The winner text is centred horizontally from its measured width and sits on the
            // bar's top edge, so it rises with the bar.
            if (showWinner == true)
            {
                // show the winner
                spriteBatch.DrawString(normalFont, winningText,
                    new Vector2(CuBlocks.BackBufferWidth / 2 - sizeX / 2, 
                        TitleBarArea.Y), 
                    Color.White, 0, new Vector2(0, 0), 
                    1.0f, SpriteEffects.None, 0.3f);
            }

            if (showScores == true)
            {
                // showResults reads both players' profiles, which stay null until their
                // asynchronous request completes, so this stage relies on that loading having
                // finished.
                showResults(spriteBatch);

                // draw the buttons
                buttons.Draw(spriteBatch, TitleBarArea.Bottom, Guide.IsTrialMode);
            }
        }

        // display the scores
        private void showResults(SpriteBatch spriteBatch)
        {
            // pictures
            int widthDone = (int)centre.X - (player1.getProfile().GamerPicture.Width 
                + CuBlocks.DefaultOffset * 3), heightDone = 
                (int)centre.Y - player1.getProfile().GamerPicture.Height / 2;

            // show pics
            spriteBatch.Draw(player1.getProfile().GamerPicture, 
                new Vector2(widthDone, heightDone), null, Color.White, 0, new Vector2(0, 0), 
                1.0f, SpriteEffects.None, 0.3f);

            // Player1's picture ends three offsets left of centre and player2's starts three
            // offsets right of it, leaving a symmetric gap for the dash.
            widthDone = (int)centre.X + CuBlocks.DefaultOffset * 3 ;

            spriteBatch.Draw(player2.getProfile().GamerPicture, 
                new Vector2(widthDone, heightDone), null, Color.White, 0, new Vector2(0, 0), 
                1.0f, SpriteEffects.None, 0.3f);

            // show the scores
            widthDone = (int)centre.X - (int)(normalFont.MeasureString(
                player1.thisSessionScore.ToString()).X + CuBlocks.DefaultOffset * 3);

            // The scores sit one offset below the pictures, using player2's picture height for the
            // step.
            heightDone += player2.getProfile().GamerPicture.Height + CuBlocks.DefaultOffset;

            // Player1's score has its measured width subtracted, so its right edge lines up three
            // offsets left of centre, mirroring player2's score on the right.
            spriteBatch.DrawString(normalFont, player1.thisSessionScore.ToString(),
                new Vector2(widthDone, heightDone),
                Color.White, 0, new Vector2(0, 0), 
                1.0f, SpriteEffects.None, 0.3f);

            widthDone = (int)centre.X + CuBlocks.DefaultOffset * 3;

            spriteBatch.DrawString(normalFont, player2.thisSessionScore.ToString(),
                new Vector2(widthDone, heightDone),
                Color.White, 0, new Vector2(0, 0), 
                1.0f, SpriteEffects.None, 0.3f);

            // show middle
            widthDone = (int)centre.X - (int)(normalFont.MeasureString("-").X / 2);

            spriteBatch.DrawString(normalFont, "-",
                new Vector2(widthDone, heightDone),
                Color.White, 0, new Vector2(0, 0), 
                1.0f, SpriteEffects.None, 0.3f);
        }

        #endregion Drawing
    }
}
