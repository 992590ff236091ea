/*
 * Shows the rotating background with a caption box in the bottom-right corner, advances to the
 * next background on a timer, and finishes when any pad holds B. Update advances the timer and the
 * background, and Draw paints both. The caller polls isCompleted and calls Reset before showing
 * the screen again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleFighter
{
    class Screen_Gallery
    {
        Texture2D textBackground;
        SpriteFont normalFont;
        Background background;
        int x, y;
        /// <summary>
        /// currentTime starts halfway to timeToWait, so the first change comes after 5 seconds and
        /// later ones every 10.
        /// </summary>
        TimeSpan timeToWait = new TimeSpan(0,0,10), currentTime = new TimeSpan(0,0,5);
        Vector2 textSize;
        bool complete = false;
        string text = "www.scenicprints.example\nAll images copyright Scenic Prints.\nThese images and more are available as\nlimited edition canvas prints from their\nwebsite.";

        public Screen_Gallery(Background backgroundIn, SpriteFont normalFontIn, Texture2D textBackgroundIn)
        {
            textBackground = textBackgroundIn;
            normalFont = normalFontIn;
            background = backgroundIn;
            textSize = normalFont.MeasureString(text);
            // Places the text so its right and bottom edges sit 2 * DefaultOffset inside the
            // screen.
            x = CuBlocks.BackBufferWidth - (int)textSize.X - CuBlocks.DefaultOffset * 2;
            y = CuBlocks.BackBufferHeight - (int)textSize.Y - CuBlocks.DefaultOffset * 2;
        }

        public bool isCompleted()
        {
            return complete;
        }

        public void Reset()
        {
            complete = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            background.Draw(spriteBatch);
            spriteBatch.DrawString(normalFont, text, new Vector2(x, y), Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.40f);
            // The backing box is semi-transparent black (alpha 150), padded by half DefaultOffset
            // on every side of the text, at depth 0.41 against the text's 0.40.
            spriteBatch.Draw(textBackground, new Rectangle(x - CuBlocks.DefaultOffset / 2, y - CuBlocks.DefaultOffset / 2, (int)textSize.X + CuBlocks.DefaultOffset, (int)textSize.Y + CuBlocks.DefaultOffset), null, new Color(0, 0, 0, 150), 0f, new Vector2(0), SpriteEffects.None, 0.41f);
        }

        public void Update(GameTime gameTime)
        {
            currentTime += gameTime.ElapsedGameTime;

            if (currentTime >= timeToWait)
            {
                currentTime = new TimeSpan();
                background.nextBackground();
            }

            // Any of the four pads can close the screen; complete stays set until Reset.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).Buttons.B == ButtonState.Pressed)
                {
                    complete = true;
                }
            }
            background.Update();
        }
    }
}
