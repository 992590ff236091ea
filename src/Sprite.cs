/*
 * A base drawable with a texture, a top-left position, a square size, a tint, a rotation and an
 * origin, used by Gem. It draws either one spriteSize square at pos or into a rectangle the caller
 * gives, such as a gem stretched over several squares.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace PuzzleFighter
{
    class Sprite //base sprite class
    {
        protected Texture2D texture;
        /// <summary>
        /// Protected so Gem's Update can move it directly during a slide.
        /// </summary>
        protected Vector2 pos;
        protected int spriteSize;
        protected Color color;
        protected float rotation;
        protected Vector2 origin;

        public Sprite(Texture2D textIn, Vector2 posIn, int spriteSizeIn)
        {
            spriteSize = spriteSizeIn;
            texture = textIn;
            pos = posIn;
            color = Color.White; //default to white tint (white doesn't change the sprite)
            rotation = 0f; //default to no rotation
            origin = new Vector2(0, 0); //default origin to top left
        }

        public Sprite(Texture2D textIn, Vector2 posIn, int spriteSizeIn, Color colorIn)
        {
            spriteSize = spriteSizeIn;
            texture = textIn;
            pos = posIn;
            color = colorIn;
            rotation = 0f; //default to no rotation
            origin = new Vector2(0, 0); //default origin to top left
        }

        public Color getColorCode()
        {
            return color;
        }

        public void setColor(Color colorIn)
        {
            color = colorIn;
        }

        public void rotateSprite(float rotateBy)
        {
            rotation += rotateBy;
        }

        /// <summary>
        /// Uses integer division, so an odd size such as 33 gives an origin of 16, 16; rotation
        /// then pivots about that point.
        /// </summary>
        public void centreOrigin()
        {
            origin = new Vector2(spriteSize/2, spriteSize/2);
        }

        //draw based off of size of sprite
        public void Draw(SpriteBatch spriteBatch, float depth)
        {
            spriteBatch.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, spriteSize, spriteSize),
                null, color, rotation, origin, SpriteEffects.None, depth);
        }

        //draw based off rectangle to draw
        public void Draw(SpriteBatch spriteBatch, float depth, Rectangle rectToDraw)
        {
            // Stretches the texture into rectToDraw and ignores pos and spriteSize, so one texture
            // can cover a block of several squares.
            spriteBatch.Draw(texture, rectToDraw,
                null, color, rotation, origin, SpriteEffects.None, depth);
        }

        public Texture2D getTexture()
        {
            return texture;
        }

        public Vector2 getPos()
        {
            return pos;
        }

        public int getSize()
        {
            return spriteSize;
        }

        public void setPos(Vector2 posIn)
        {
            pos = posIn;
        }
    }
}
