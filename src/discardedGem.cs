using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System;

namespace PuzzleFighter
{
    /// <summary>
    /// A gem that has fallen off the puzzle
    /// </summary>
    class discardedGem
    {
        // constants
        private const int GRAVITY = 1;

        // variables
        public  Gem  gem;               // the gem
        /// <summary>
        /// Pixels moved per update; negative Y moves up the screen.
        /// </summary>
        private Vector2 power;          // how fast, and how far the gem will fly
        private Random rand;            // for randomeness
        private float rotation;         // how many rotations this gem will do
        private TimeSpan timeAlive;     // how long has the gem been alive

        public discardedGem(Gem gemIn, int randomSeed)
        {
            // The seed fixes the flight, so gems given the same seed fly identically.
            rand     = new Random(randomSeed);
            // Next excludes its upper bound: X lies in -10..9 and Y in -30..-11, so every gem
            // starts moving upward.
            power    = new Vector2(rand.Next(-10, 10), rand.Next(-30, -10));
            gem      = gemIn;
            gem.clear();
            gem.centreOrigin();
            // Degrees, from -5 to 4.
            rotation = rand.Next(-5, 5);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            gem.Draw(spriteBatch, 0.48f);
        }

        public void Update(GameTime gameTime)
        {
            timeAlive += gameTime.ElapsedGameTime;                          // update how long the gem has been alive
            gem.rotateSprite(MathHelper.ToRadians(rotation));               // rotate the sprite
            gem.setPos(gem.getPos() + power);                               // adjust the gem's position
            // Gravity is added per update rather than per elapsed time. A gem starting at Y -20
            // peaks after 20 updates.
            power.Y += GRAVITY;                                             // add to the gravity
        }
    }
}
