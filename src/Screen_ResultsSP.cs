/*
 * Shows the single-player results. A dark bar grows from the screen centre to hold the final score
 * text and pauses two seconds. It then stretches up to targetSize and down, starts looping results
 * music, and shows a scrollable high-score table from OnlineHighScores with the player's row in
 * yellow. Pressing A or B ends the screen, and isRematch reports which was pressed. addPlayers
 * must be called before Update or Draw, because it sets the player, scores and table. Update
 * rebuilds the table whenever onlineHighScores reports an added score.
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
    class Screen_ResultsSP
    {
        Player player;

        SpriteFont Header;
        SpriteFont normalFont;
        string winningText;
        Texture2D TitleBar;
        Rectangle TitleBarArea;
        TimeSpan timePast;
        TimeSpan timeToWait;
        int targetSize;
        bool showScores;
        bool completed;
        bool rematch;
        int stringHeight;
        bool showWinner;
        Player_Score scores;
        SoundEffect singleBGM;
        SoundEffectInstance instance;
        /// <summary>
        /// Indexed [column, row]; the columns follow headers.
        /// </summary>
        string[,] results;
        int cellHeight;
        int gridWidth;
        int gridHeight;
        OnlineHighScores onlineHighScores;
        Highscores2.Highscore[] highScores;
        /// <summary>
        /// Pixel width per column, starting at the header width plus offset and only ever widened
        /// by addString.
        /// </summary>
        int[] columnWidth;
        GamePadState prev;
        ButtonsDisplay buttons;

        /// <summary>
        /// At most this many table rows are visible; currentDisplay is the first visible row.
        /// </summary>
        int toDisplay = 8;
        int currentDisplay = 0;
        /// <summary>
        /// Row index of the player's own score, or -1 if findRank finds no match.
        /// </summary>
        private int playersRank = 0;

        string[] headers = new string[] { "Rank", "Player", "Date", "Round", "Score" };

        public Screen_ResultsSP(ContentManager content, SpriteFont HeaderIn, SpriteFont normalFontIn, OnlineHighScores onlineHighScoresIn)
        {
            onlineHighScores = onlineHighScoresIn;
            TitleBar = content.Load<Texture2D>("Backgrounds\\TitleBar");
            Header = HeaderIn;
            normalFont = normalFontIn;
            // How long the score text stays on the centred bar before the table opens.
            timeToWait = new TimeSpan(0, 0, 2);
            // The Y position the bar's top rises to in the expansion phase.
            targetSize = 65;
            winningText = "Game Over";
            singleBGM = content.Load<SoundEffect>("Songs\\results");
            instance = singleBGM.CreateInstance();
            // Loops until an A or B press in Update stops it.
            instance.IsLooped = true;
            buttons = new ButtonsDisplay(content, "Play Again", "Quit", normalFontIn);
        }

        private void populateResults()
        {
            highScores = onlineHighScores.getHighScores(2000);
            gridWidth = headers.Length;
            columnWidth = new int[gridWidth];
            // Seeds each column with its header width so a column is never narrower than its
            // title.
            for (int i = 0; i < gridWidth; i++)
            {
                columnWidth[i] = (int)normalFont.MeasureString(headers[i]).X + CuBlocks.DefaultOffset;
            }
            // Capped at 8, or fewer when there are fewer scores.
            toDisplay = highScores.Length;
            if (toDisplay > 8) toDisplay = 8;
            // Must follow the toDisplay cap, since findRank uses it to clamp the scroll window.
            playersRank = findRank();
            cellHeight = 0;
            gridHeight = highScores.Length + 1;

            results = new string[gridWidth, gridHeight];
            // Row i holds rank i + 1 and the fields of the i-th score, one per header column.
            for (int i = 0; i < highScores.Length; i++)
            {
                addString((i + 1).ToString(), 0, i);
                addString(highScores[i].Gamertag, 1, i);
                addString(highScores[i].Date.ToShortDateString(), 2, i);
                addString(highScores[i].Statistic.ToString(), 3, i);
                addString(highScores[i].Score.ToString(), 4, i);
            }
        }

        /// <summary>
        /// Besides storing the text, widens its column and grows cellHeight to the tallest entry so
        /// Draw's fixed-step layout fits every cell.
        /// </summary>
        private void addString(string text, int cellX, int cellY)
        {
            int width = (int)normalFont.MeasureString(text).X + CuBlocks.DefaultOffset;
            int height = (int)normalFont.MeasureString(text).Y;
            if (width > columnWidth[cellX])
            {
                columnWidth[cellX] = width;
            }
            if (height > cellHeight)
            {
                cellHeight = height;
            }

            results[cellX, cellY] = text;
        }

        /// <summary>
        /// Resets all per-game state; the bar starts with zero height at the vertical centre.
        /// </summary>
        public void addPlayers(Player playerIn, Player_Score scoresIn)
        {
            scores = scoresIn;
            winningText = "Final Score: " + scores.score;
            currentDisplay = 0;
            timePast = new TimeSpan(0);

            stringHeight = (int)Header.MeasureString(winningText).Y;

            TitleBarArea = new Rectangle(0, CuBlocks.BackBufferHeight / 2, CuBlocks.BackBufferWidth, 0);
            completed = false;
            showWinner = false;
            showScores = false;
            rematch = false;

            player = playerIn;
            // Seeds the previous pad state so the first Update's scroll edge tests compare against
            // real input.
            prev = GamePad.GetState(player.getIndex());
            populateResults();
        }

        /// <summary>
        /// Finds the first entry matching both score and player name, and sets the scroll so that
        /// row sits fourth from the top. With 20 scores, 8 visible and a match at 18, start is 15;
        /// since 15 + 8 &gt; 20 it becomes 12, showing rows 12 to 19. A match at 1 gives -2,
        /// clamped to 0.
        /// </summary>
        private int findRank()
        {
            for (int i = 0; i < highScores.Length; i++)
            {
                if(scores.score == highScores[i].Score && player.getName() == highScores[i].Gamertag)
                {
                    currentDisplay = i - 3;
                    if (currentDisplay + toDisplay > highScores.Length)
                    {
                        currentDisplay = highScores.Length - toDisplay;
                    }
                    if (currentDisplay < 0) currentDisplay = 0;
                    return i;
                }
            }
            return -1;
        }

        public void Update(GameTime gameTime)
        {
            buttons.Update(player.getIndex(), gameTime);

            // Counts a press only on the frame it begins. && binds tighter than ||, so either a
            // new D-pad press or the stick crossing -0.5 scrolls down by one.
            if (GamePad.GetState(player.getIndex()).DPad.Down == ButtonState.Pressed &&
                prev.DPad.Down == ButtonState.Released || GamePad.GetState(player.getIndex()).ThumbSticks.Left.Y < -0.5 && prev.ThumbSticks.Left.Y >= -0.5)
            {
                if (currentDisplay + toDisplay < highScores.Length)
                    currentDisplay++;
            }
            else if (GamePad.GetState(player.getIndex()).DPad.Up == ButtonState.Pressed &&
                prev.DPad.Up == ButtonState.Released || GamePad.GetState(player.getIndex()).ThumbSticks.Left.Y > 0.5 && prev.ThumbSticks.Left.Y <= 0.5)
            {
                if (currentDisplay > 0)
                    currentDisplay--;
            }

            // Phase 1: the bar grows by 11 per frame (1 plus 10), clamped to the text height, and
            // is re-centred. At height 60 this runs 11, 22, ..., 55, 60.
            if (TitleBarArea.Height < stringHeight)
            {
                TitleBarArea.Height += 1;
                TitleBarArea.Height = (int)MathHelper.Clamp(TitleBarArea.Height += 10, 0, stringHeight);
                TitleBarArea.Y = CuBlocks.BackBufferHeight / 2 - TitleBarArea.Height / 2;
            }
            else
            {
                // Phase 2: the score text is shown while time accumulates past two seconds.
                if (timePast <= timeToWait)
                {
                    if (!showWinner)
                    {
                        showWinner = true;
                    }
                    timePast += gameTime.ElapsedGameTime;
                }
                else
                {
                    // Phase 3: the top rises 20 per frame while height grows 40, so the bottom
                    // also moves down 20, both clamped.
                    if (TitleBarArea.Y != targetSize)
                    {
                        TitleBarArea.Y = (int)MathHelper.Clamp(TitleBarArea.Y -= 20, targetSize, CuBlocks.BackBufferHeight);
                        TitleBarArea.Height = (int)MathHelper.Clamp(TitleBarArea.Height += 40, 0, CuBlocks.BackBufferHeight - targetSize);
                    }
                    else
                    {
                        // Phase 4: music starts and the table appears on the first frame; buttons
                        // are only read from the next frame on.
                        if (!showScores)
                        {
                            instance.Play();
                            showScores = true;
                        }
                        else
                        {
                            if (showScores)
                            {
                                // A is checked before B. These test held state rather than new
                                // presses, so a button already down ends the screen at once.
                                if (GamePad.GetState(player.getIndex()).Buttons.A == ButtonState.Pressed)
                                {
                                    completed = true;
                                    rematch = true;
                                    instance.Stop();
                                }
                                else if (GamePad.GetState(player.getIndex()).Buttons.B == ButtonState.Pressed)
                                {
                                    completed = true;
                                    rematch = false;
                                    instance.Stop();
                                }
                            }
                        }
                    }
                }
            }

            // Runs in every phase: rebuilds the table when a score has been added, then saves.
            if (onlineHighScores.highScoreAdded())
            {
                populateResults();
                onlineHighScores.save();
            }

            // Stored for the next frame's scroll edge tests.
            prev = GamePad.GetState(player.getIndex());
        }

        public bool isCompleted()
        {
            return completed;
        }

        public Player getPlayer()
        {
            return player;
        }

        public bool isRematch()
        {
            return rematch;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(TitleBar, TitleBarArea, null, new Color(0, 0, 0, 180), 0, new Vector2(0), SpriteEffects.None, 0.41f);
            int strWidth = (int)Header.MeasureString(winningText).X;

            if (showWinner)
            {
                // Drawn 100 px left of centre at the bar's top, so the text rides the bar as it
                // moves.
                spriteBatch.DrawString(Header, winningText, new Vector2(CuBlocks.BackBufferWidth / 2 - (strWidth / 2 + 100), TitleBarArea.Y), Color.White, 0, new Vector2(0), 1, SpriteEffects.None, 0.40f);
            }

            if (showScores)
            {
                // The table is anchored at a fixed (127, 180), independent of the bar.
                int currentX = 127;
                int currentY = 180;

                for (int i = 0; i < gridWidth; i++)
                {
                    spriteBatch.DrawString(normalFont, headers[i], new Vector2(currentX, currentY), Color.White, 0, new Vector2(0), 1, SpriteEffects.None, 0.40f);
                    // Each column advances by its width (which already includes one offset) plus
                    // another offset.
                    currentX += columnWidth[i] + CuBlocks.DefaultOffset;
                }

                currentX = 127;
                currentY += cellHeight + 10;
                int toShow = toDisplay + currentDisplay;
                // Clamps the window end so rows past the score list are never read.
                if (toShow > highScores.Length) toShow = highScores.Length;
                for (int j = currentDisplay; j < toShow; j++)
                {
                    Color fontColor = Color.White;
                    // With playersRank -1, no row matches and nothing is highlighted.
                    if (j == playersRank) fontColor = Color.Yellow;
                    for (int i = 0; i < gridWidth; i++)
                    {
                        // Null cells are skipped, but the column step still applies to keep
                        // alignment.
                        if (results[i, j] != null)
                        {
                            spriteBatch.DrawString(normalFont, results[i, j], new Vector2(currentX, currentY), fontColor, 0, new Vector2(0), 1, SpriteEffects.None, 0.40f);
                        }
                        currentX += columnWidth[i] + CuBlocks.DefaultOffset;
                    }
                    currentX = 127;
                    currentY += cellHeight + 10;
                }
                // Prompts sit at the bar's bottom edge, and the trial-mode flag is passed through.
                buttons.Draw(spriteBatch, TitleBarArea.Bottom, Guide.IsTrialMode);
            }
        }
    }
}
