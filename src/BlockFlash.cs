using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace PuzzleFighter
{
    /* Flash a block that grows and fades out when player makes a match */
    class BlockFlash
    {
        /* Color of the block */
        private Color color;

        /* Where to draw the block */
        private Rectangle loc;

        /* Texture of the block */
        private Texture2D texture;

        public BlockFlash(Color colorIn, Rectangle drawSize, Texture2D textureIn)
        {
            color = colorIn;
            loc = drawSize;
            texture = textureIn;
        }

        /* return if block still visible */
        public bool isVisible()
        {
            // The block stays visible until its alpha reaches zero.
            if (color.A > 0)
                return true;
            else
                return false;
        }

        /* draw the block */
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, loc, null, color, 0, new Vector2(), SpriteEffects.None, .49f);
        }

        /* remove alpha from the block */
        public void Update(GameTime gameTime)
        {
            // Alpha drops by 6 per update, so starting at 255 the block vanishes after 43 updates.
            // The clamp keeps the value from wrapping below zero.
            color.A = (byte)MathHelper.Clamp(color.A - 6, 0, 255);
            // Moving the corner back by 1 while the size grows by 2 keeps the block centred as it
            // expands.
            loc.X -= 1;
            loc.Y -= 1;
            loc.Width += 2;
            loc.Height += 2;
        }
    }
}
