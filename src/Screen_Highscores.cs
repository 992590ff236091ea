using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;
using Highscores2;

namespace PuzzleFighter
{
    /// <summary>
    /// Shows the fetched scores as a table, up to 10 rows at a time. Any face button ends the
    /// screen, and the D-pad or left stick scrolls one row per press.
    /// </summary>
    class Screen_Highscores
    {
        // Present highscore information
        private Texture2D background;       // Background texture
        private bool complete;              // Exit condition
        private SpriteFont normalFont;      // Normal font
        private string[,] results;          // All result data
        private int cellHeight;             // Height of a cell
        private int gridWidth;              // Grid width
        private int gridHeight;             // Grid height
        private OnlineHighScores onlineHighScores;  // Highscore handling class
        private Highscore[] highScores;            // All highscores
        private int[] columnWidth;          // Width of each column
        private GamePadState prev;          // Previous pad state
        private int toDisplay = 10;         // Number to display
        private int currentDisplay = 0;     // Current displayed index
        private SpriteFont headerFont;      // Header font
        private string[] headers = { "Rank", "Player", "Date", "Round", "Score" };  // Headers
        private int totalTableWidth = 0;
        private PlayerIndex index;

        private string title = "High Scores";       // Title

        public Screen_Highscores(ContentManager Content, OnlineHighScores onlineHighScoresIn, SpriteFont normalFontIn, SpriteFont headerFontIn)
        {
            headerFont = headerFontIn;
            complete = false;
            background = Content.Load<Texture2D>("Backgrounds\\HighScores");
            onlineHighScores = onlineHighScoresIn;
            normalFont = normalFontIn;
            populateResults();            
        }

        /// <summary>
        /// Gets all the result information based on received leaderboard results.
        /// </summary>
        private void populateResults()
        {
            // Determine local width for a table, assume 1 column for each field in a highscore by default
            totalTableWidth = 0;
            highScores = onlineHighScores.getHighScores(2000);      // Get up to 2000 results
            gridWidth = headers.Length;
            columnWidth = new int[gridWidth];
            for (int i = 0; i < gridWidth; i++)
            {
                // Each column starts as wide as its header plus padding, so the header always fits
                // even when the column has no rows.
                columnWidth[i] = (int)normalFont.MeasureString(headers[i]).X + CuBlocks.DefaultOffset;
            }            

            // Ensure 10 results or less are displayed
            toDisplay = highScores.Length;
            if (toDisplay > 10)
                toDisplay = 10;

            // Reset so the row height is re-measured from the current rows only; with no scores it
            // stays 0.
            cellHeight = 0;
            gridHeight = highScores.Length + 1;     // Change based on result count
            results = new string[gridWidth, gridHeight];
            for (int i = 0; i < highScores.Length; i++)
            {
                // Rank is the 1-based position in the returned array, so row i shows rank i + 1
                // and the array order is taken as the ranking.
                addString((i + 1).ToString(), 0, i);
                addString(highScores[i].Gamertag, 1, i);
                addString(highScores[i].Date.ToShortDateString(), 2, i);
                addString(highScores[i].Statistic.ToString(), 3, i);
                addString(highScores[i].Score.ToString(), 4, i);
            }
            // Used to centre the table. For widths 60, 120, 100, 70 and 80 the sum is 430, so on a
            // 1280 wide back buffer the table starts at 640 - 215 = 425.
            totalTableWidth += columnWidth.Sum();
        }

        /// <summary>
        /// Adds a single string and shifts around colum contents so as to keep values aligned.
        /// </summary>
        /// <param name="text">String to add.</param>
        /// <param name="cellX">Column.</param>
        /// <param name="cellY">Row.</param>
        private void addString(string text, int cellX, int cellY)
        {
            // Re adjust column width and cell height
            int textWidth = (int)normalFont.MeasureString(text).X + CuBlocks.DefaultOffset;
            int textHeight = (int)normalFont.MeasureString(text).Y;
            // Widths only grow, so each column ends as wide as its widest entry. They restart from
            // header widths on each rebuild.
            if (textWidth > columnWidth[cellX])
            {
                columnWidth[cellX] = textWidth;
            }
            if (textHeight > cellHeight)
            {
                cellHeight = textHeight;
            }

            // Stored as [column, row], matching the order Draw reads them.
            results[cellX, cellY] = text;
        }

        public bool isComplete()
        {
            return complete;
        }

        public void reset(PlayerIndex indexIn)
        {
            complete = false;
            currentDisplay = 0;
            index = indexIn;
            // the button that chose this screen is not a new press here
            prev = GamePad.GetState(indexIn);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Position title in local centre
            int currentX, currentY;
            // A 300 pixel title on a 1280 wide back buffer starts at 640 - 150 = 490.
            currentX = CuBlocks.BackBufferWidth/2 - (int)(headerFont.MeasureString(title).X / 2.0f);
            currentY = 50;

            // Draw in backgrund
            spriteBatch.Draw(background, Vector2.Zero, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);

            // Draw title
            spriteBatch.DrawString(headerFont, title, new Vector2(currentX, currentY), Color.White, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.4f);
            currentX = CuBlocks.BackBufferWidth / 2 - totalTableWidth/2;
            currentY += (int)headerFont.MeasureString(title).Y;

            
            // Draw headers
            for (int i = 0; i < gridWidth; i++)
            {
                spriteBatch.DrawString(normalFont, headers[i], new Vector2(currentX, currentY), Color.White, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.4f);
                currentX += columnWidth[i] + CuBlocks.DefaultOffset;
            }

            // Reset position
            currentX = CuBlocks.BackBufferWidth / 2 - totalTableWidth / 2;
            // Row pitch is the tallest measured text plus 10 pixels.
            currentY += cellHeight + 10;
            
            // Draw results
            int loopNum = currentDisplay + toDisplay;       // Index after the last row to display
            // Near the end of the list fewer than toDisplay rows remain, so the end is clamped to
            // the array length.
            if (loopNum > highScores.Length)
                loopNum = highScores.Length;
            for (int x = currentDisplay; x < loopNum; x++)
            {
                Color colour = Color.White;
                for (int i = 0; i < gridWidth; i++)
                {
                    // Draw normal
                    if (results[i, x] != null)
                    {
                        spriteBatch.DrawString(normalFont, results[i, x], new Vector2(currentX, currentY), colour, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.4f);
                    }
                    currentX += columnWidth[i] + CuBlocks.DefaultOffset;
                }
                currentX = CuBlocks.BackBufferWidth/2 - totalTableWidth / 2;
                currentY += cellHeight + 10;
            }
        }

        public void Update(GameTime gameTime)
        {
            // Button pressed, exit screen
            if (GamePad.GetState(index).Buttons.B == ButtonState.Pressed && prev.Buttons.B == ButtonState.Released || GamePad.GetState(index).Buttons.X == ButtonState.Pressed && prev.Buttons.X == ButtonState.Released || GamePad.GetState(index).Buttons.Y == ButtonState.Pressed && prev.Buttons.Y == ButtonState.Released || GamePad.GetState(index).Buttons.A == ButtonState.Pressed && prev.Buttons.A == ButtonState.Released)
            {
                complete = true;
            }
            // Move display up or down restricted to 10 (or less) results displayed
            else if (GamePad.GetState(index).DPad.Down == ButtonState.Pressed && prev.DPad.Down == ButtonState.Released || (GamePad.GetState(index).ThumbSticks.Left.Y < -0.5 && prev.ThumbSticks.Left.Y >= -0.5))
            {
                // Scrolling needs a new D-pad press or the stick crossing 0.5, so holding it moves
                // one row. With 25 scores and 10 shown, the first visible index stops at 15.
                if (currentDisplay + toDisplay < highScores.Length)
                    currentDisplay++;
            } else if (GamePad.GetState(index).DPad.Up == ButtonState.Pressed && prev.DPad.Up == ButtonState.Released || (GamePad.GetState(index).ThumbSticks.Left.Y > 0.5 && prev.ThumbSticks.Left.Y <= 0.5))
            {
                if(currentDisplay > 0)
                    currentDisplay--;
            }
           // Saved after the comparisons, so the next update can detect fresh presses.
           prev = GamePad.GetState(index);

           // Only one branch runs per update. The table is rebuilt only in an update where no new
           // score is reported as added.
           if (onlineHighScores.highScoreAdded())
           {
               // Save, display

               onlineHighScores.save();
           }
           else if (onlineHighScores.scoresSaved())
           {
               // Refetches and rebuilds rows, widths and row count. The scroll position is kept.
               populateResults();
           }
        }
    }
}
