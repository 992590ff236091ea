/*
 * Draws a right-aligned row of controller hints: an A icon with its label, then a B icon with its
 * label, plus an optional unlock prompt with an X icon to their left. The constructor measures the
 * labels once to fix the icon size and the row's left edge, and Draw lays everything out from that
 * edge. Update turns an X press in trial mode into sign-in, marketplace or a warning, depending on
 * the pad's gamer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace PuzzleFighter
{
    class ButtonsDisplay
    {
        Texture2D xButton, aButton, bButton;
        string aText, bText, unlock = "Unlock ($1)";
        int imageSize;
        SpriteFont font;
        int drawLocX;
        /// <summary>
        /// While set, Draw omits the X icon and Update counts timeShown up; after one second Update
        /// calls resetText, which clears it.
        /// </summary>
        bool hideX = false;
        TimeSpan timeShown = new TimeSpan();

        public ButtonsDisplay(ContentManager content, string aTextIn, string bTextIn, SpriteFont fontIn)
        {
            font = fontIn;
            xButton = content.Load<Texture2D>("Buttons\\xboxControllerButtonX");
            aButton = content.Load<Texture2D>("Buttons\\xboxControllerButtonA");
            bButton = content.Load<Texture2D>("Buttons\\xboxControllerButtonB");
            aText = aTextIn;
            bText = bTextIn;

            // Icons are square and as tall as one line of the font, so they line up with the
            // labels.
            imageSize = (int)font.MeasureString(aText).Y;
            // Right-aligns the row by taking both label widths, two icons and a fixed 127 margin
            // off the screen width; e.g. labels 60 and 50 wide, icons 30 and a width of 1280 give
            // 1280 - 297 = 983.
            drawLocX = CuBlocks.BackBufferWidth - (int)(font.MeasureString(aText).X + font.MeasureString(bText).X + (imageSize * 2) + 127);
        }

        public void Update(PlayerIndex index, GameTime gameTime)
        {
            if (hideX && timeShown.Seconds < 1)
            {
                timeShown += gameTime.ElapsedGameTime;
            }
            else if(hideX)
            {
                resetText();
            }

            // The held state is read every frame; once a guide dialog is up, Guide.IsVisible stops
            // repeats while X stays down.
            if (GamePad.GetState(index).Buttons.X == ButtonState.Pressed && Guide.IsTrialMode && !Guide.IsVisible)
            {
                if (Gamer.SignedInGamers[index] == null && !Guide.IsVisible)
                {
                    Guide.ShowSignIn(1, false);
                }
                else if(Gamer.SignedInGamers[index].IsSignedInToLive)
                    Guide.ShowMarketplace(index);
                else
                {
                    List<string> buttons = new List<string>();
                    buttons.Add("OK");
                    Guide.BeginShowMessageBox("Live Profile Required", "A Live enabled profile is required to use this feature.", buttons, 0, MessageBoxIcon.Warning, null, null);
                }
            }
        }

        public void resetText()
        {
            unlock = "Unlock ($1)";
            hideX = false;
            timeShown = new TimeSpan();
        }

        public void Draw(SpriteBatch spriteBatch, int yPos, bool showUnlockGame)
        {
            // The row sits one icon height plus DefaultOffset above yPos, and icons are drawn
            // yOffset pixels higher than the text.
            Vector2 position = new Vector2(drawLocX, yPos - (imageSize + CuBlocks.DefaultOffset));
            int yOffset = 2;

            if (showUnlockGame)
            {
                // The unlock prompt ends DefaultOffset left of the A icon, and its X icon sits one
                // icon width further left.
                Vector2 measurePos = new Vector2(position.X - (int)(font.MeasureString(unlock).X + CuBlocks.DefaultOffset), position.Y);
                spriteBatch.DrawString(font, unlock, measurePos, Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.3f);
                measurePos.X -= imageSize;
                if (!hideX)
                {
                    spriteBatch.Draw(xButton, new Rectangle((int)measurePos.X, ((int)measurePos.Y) - yOffset, imageSize, imageSize), null, Color.White, 0f, new Vector2(0), SpriteEffects.None, 0.3f);
                }
            }
            spriteBatch.Draw(aButton, new Rectangle((int)position.X, ((int)position.Y) - yOffset, imageSize, imageSize), null, Color.White, 0f, new Vector2(0), SpriteEffects.None, 0.3f);
            position.X += imageSize;
            spriteBatch.DrawString(font, aText, position, Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.3f);
            position.X += (int)(font.MeasureString(aText).X + CuBlocks.DefaultOffset);
            spriteBatch.Draw(bButton, new Rectangle((int)position.X, ((int)position.Y) - yOffset, imageSize, imageSize), null, Color.White, 0f, new Vector2(0), SpriteEffects.None, 0.3f);
            position.X += imageSize;
            spriteBatch.DrawString(font, bText, position, Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.3f);
        }
    }
}
