/*
 * Draws a player's health as a row of segments beside their gamer picture, one segment per point
 * of maxHealth, with the name drawn over the bar near the picture. When LToR is set, the picture
 * sits at pos and the bar runs rightwards from it. Otherwise the bar starts half a picture width
 * left of pos and the picture follows after its right end. In both layouts the depleted segments
 * sit next to the picture. A currentHealth above maxHealth shows a full bar and a negative one an
 * empty bar.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace PuzzleFighter
{
    class healthBar
    {
        private int maxHealth;
        private Texture2D graphic;
        private Vector2 pos;
        private Boolean LToR;
        private String name;
        private SpriteFont font;

        public healthBar(int maxHealthIn, ContentManager content, Vector2 posIn, Boolean leftToRight, String nameIn)
        {
            font = content.Load<SpriteFont>("Fonts\\NormalFont");
            name = nameIn;
            maxHealth = maxHealthIn;
            graphic = content.Load<Texture2D>("Misc\\health");
            pos = posIn;
            LToR = leftToRight;
        }

        public void Draw(SpriteBatch spriteBatch, int currentHealth, Texture2D gamerPic)
        {
            if(LToR)
            {
                // The bar starts 5 pixels to the right of the picture.
                int x = (int)(pos.X + gamerPic.Width) + 5;
                int textHeight = (int)font.MeasureString(name).Y;
                // Centres the name vertically against the picture, whose height also sets the
                // segment height.
                int yOffSet = gamerPic.Height / 2 - textHeight / 2;

                spriteBatch.Draw(gamerPic, pos, null, Color.White, 0, new Vector2(0), 1, SpriteEffects.None, 0.46f);
                spriteBatch.DrawString(font, name, new Vector2(x + CuBlocks.DefaultOffset, pos.Y + yOffSet), Color.Black, 0, new Vector2(0), 1, SpriteEffects.None, 0.47f);

                for (int i = 0; i < maxHealth; i++)
                {
                    // With maxHealth 10 and currentHealth 7, segments 0 to 2 are dark red and 3 to
                    // 9 yellow, so the missing health sits beside the picture.
                    if (i < maxHealth - currentHealth)
                    {
                        spriteBatch.Draw(graphic, new Rectangle(x, (int)pos.Y, graphic.Width, gamerPic.Height), null, Color.DarkRed, 0, new Vector2(0), SpriteEffects.None, 0.48f);
                    }
                    else
                    {
                        spriteBatch.Draw(graphic, new Rectangle(x, (int)pos.Y, graphic.Width, gamerPic.Height), null, Color.Yellow, 0, new Vector2(0), SpriteEffects.None, 0.48f);
                    }

                    x = x + graphic.Width;
                }
            }

            if(!LToR)
            {
                // Mirrored layout: the bar comes first and the picture follows it.
                int x = (int)pos.X - gamerPic.Width / 2;
                int textLength = (int)font.MeasureString(name).X;
                int textHeight = (int)font.MeasureString(name).Y;
                int yOffSet = gamerPic.Height / 2 - textHeight / 2;

                for (int i = 0; i < maxHealth; i++)
                {
                    // With maxHealth 10 and currentHealth 7, segments 0 to 6 are yellow and 7 to 9
                    // dark red, again putting the missing health beside the picture.
                    if (i < currentHealth)
                    {
                        spriteBatch.Draw(graphic, new Rectangle(x, (int)pos.Y, graphic.Width, gamerPic.Height), null, Color.Yellow, 0, new Vector2(0), SpriteEffects.None, 0.48f);
                    }
                    else
                    {
                        spriteBatch.Draw(graphic, new Rectangle(x, (int)pos.Y, graphic.Width, gamerPic.Height), null, Color.DarkRed, 0, new Vector2(0), SpriteEffects.None, 0.48f);
                    }

                    x = x + graphic.Width;
                }

                // After the loop, x is the bar's right end. The picture sits 5 pixels past it, and
                // the name is right-aligned to end DefaultOffset short of that end.
                spriteBatch.Draw(gamerPic, new Vector2(x + 5, pos.Y), null, Color.White, 0, new Vector2(0), 1, SpriteEffects.None, 0.46f);
                spriteBatch.DrawString(font, name, new Vector2(x - (textLength + CuBlocks.DefaultOffset), pos.Y + yOffSet), Color.Black, 0, new Vector2(0), 1, SpriteEffects.None, 0.47f);
            }
        }
    }
}
