using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace PuzzleFighter
{
    class Screen_Screensaver
    {
        Grid grid;
        bool complete;
        // Set on a frame with no face button held; the demo ends only on a press after that.
        bool released;

        Point pointToMove;
        Random rand;

        public Screen_Screensaver(Grid gridIn)
        {
            grid = gridIn;
            complete = false;

            pointToMove = new Point();
            rand = new Random();
        }

        public Boolean isCompleted()
        {
            return complete;
        }

        /// <summary>
        /// Update the screensaver screen
        /// </summary>
        public void Update(GameTime gameTime)
        {
            this.grid.Update(gameTime);
            if (this.grid.isIdle(this.pointToMove))
            {
                this.grid.removeGems();
                // Picks a random cell, counting one cell for every 55 pixels of the back buffer,
                // to rotate next after the grid settles.
                this.pointToMove = new Point(this.rand.Next(CuBlocks.BackBufferWidth / 55), this.rand.Next(CuBlocks.BackBufferHeight / 55));
                this.grid.rotate(true, this.pointToMove);
            }

            bool held = false;
            // A face button pressed on any of the four controllers ends the demo.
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
            // A button still held from the menu that opened the demo has to be let go first.
            if (held && this.released)
                this.complete = true;
            this.released = !held;
            
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            this.grid.Draw(spriteBatch);
        }
    }
}
