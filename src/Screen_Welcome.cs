/*
 * Shows a fixed title centred on the back buffer and reports completion once three seconds of game
 * time have built up. The caller polls isCompleted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace PuzzleFighter
{
    class Screen_Welcome
    {
        private String toDisplay;
        private SpriteFont font;
        private TimeSpan timePast = new TimeSpan(0, 0, 0);
        private TimeSpan timeToWait = new TimeSpan(0, 0, 3);

        private Boolean completed = false;

        public Screen_Welcome(SpriteFont fontIn)
        {
            font = fontIn;
            toDisplay = "Lantern Fox Studio";
        }

        public void Update(GameTime gameTime)
        {
            timePast += gameTime.ElapsedGameTime;

            // completed stays true once set; timePast keeps growing and nothing resets it.
            if(timePast >= timeToWait)
            {
                completed = true;
            }
        }

        public Boolean isCompleted()
        {
            return completed;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            int x;
            int y;

            // With a 1280-wide buffer and text 300 wide, x / 2 is 150 and the text starts at 640 -
            // 150 = 490.
            x = (int)font.MeasureString(toDisplay).X;
            y = (int)font.MeasureString(toDisplay).Y;

            spriteBatch.DrawString(font, toDisplay, new Vector2(CuBlocks.BackBufferWidth / 2 - x / 2, CuBlocks.BackBufferHeight / 2 - y / 2),
                Color.White, 0, new Vector2(0), 1, SpriteEffects.None, 0.45f);
        }
    }
}
