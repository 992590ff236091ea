using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleFighter
{
    /// <summary>
    /// Full-screen credits image, dismissed by any face button on any of the four controllers.
    /// </summary>
    class Screen_Credits
    {
        private Texture2D credits;
        private Boolean complete;
        // Set on a frame with no face button held; the screen ends only on a press after that.
        private Boolean released;

        public Screen_Credits(ContentManager Content)
        {
            complete = false;
            credits = Content.Load<Texture2D>("Backgrounds\\Credits");
        }

        public Boolean isComplete()
        {
            return complete;
        }

        /// <summary>
        /// Must be called before showing the screen again, since complete is never cleared
        /// otherwise.
        /// </summary>
        public void reset()
        {
            complete = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(credits, new Vector2(), null, Color.White, 0, new Vector2(), 1, SpriteEffects.None, 1);
        }

        public void Update(GameTime gameTime)
        {
            Boolean held = false;
            // PlayerIndex is an enum, so the loop covers controllers One through Four.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.B == ButtonState.Pressed ||
                   GamePad.GetState(i).Buttons.X == ButtonState.Pressed ||
                   GamePad.GetState(i).Buttons.Y == ButtonState.Pressed ||
                   GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                {
                    held = true;
                }
            }
            // A button still held from the menu that opened this screen has to be let go first.
            if (held && released)
                complete = true;
            released = !held;
        }
    }
}
