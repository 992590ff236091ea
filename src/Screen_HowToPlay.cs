using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace PuzzleFighter
{
    class Screen_HowToPlay
    {
        bool complete;
        // Set on a frame with no face button held; the screen ends only on a press after that.
        bool released;
        Texture2D background;
        public Screen_HowToPlay(ContentManager Content)
        {
            this.complete = false;
            // The image is loaded once here; reset only clears the flag, so the screen can be
            // shown again without loading it again.
            this.background = Content.Load<Texture2D>("Backgrounds\\HowToPlay");
        }

        public bool isComplete()
        {
            return this.complete;
        }

        public void reset()
        {
            this.complete = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.background, new Vector2(0), null, Color.White,
                0, new Vector2(0), 1, SpriteEffects.None, 1);
        }

        public void Update(GameTime gameTime)
        {
            bool held = false;
            // A face button pressed on any of the four controllers closes the screen.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.B == ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.X == ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.Y == ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                {
                    held = true;
                }
            }
            // A button still held from the menu that opened this screen has to be let go first.
            if (held && this.released)
                this.complete = true;
            this.released = !held;
        }
    }
}
