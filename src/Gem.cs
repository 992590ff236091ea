/*
 * A grid gem whose drawn position slides toward a target one square at a time, and which can be
 * stretched to cover several squares. moveX and moveY shift the target, Update moves pos toward
 * it, and moving reports whether it is still travelling. A stance pass marks gems with setTopLeft
 * or accountFor and grows the top-left gem's drawSize with makeWider and makeHigher. clear undoes
 * all of that before the next pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace PuzzleFighter
{
    class Gem : Sprite
    {
        private Grid.GemType type;
        /// <summary>
        /// Where the gem should settle; pos trails behind it until Update catches up.
        /// </summary>
        Vector2 targetLocation;
        private bool accountedFor; //has this gem been counted for stance creation
        private bool topLeft; //is this gem top left
        private Rectangle drawSize; //this accounts for when cubes are combined to make larger cubes (4x piece for example)

        public Gem(Texture2D text, Vector2 pos, Grid.GemType typeIn, Color colorIn, int spriteSizeIn)
            : base(text, pos, spriteSizeIn, colorIn)
        {
            type = typeIn;
            targetLocation = pos;
            accountedFor = false;
            topLeft = false;

            drawSize = new Rectangle((int)pos.X, (int)pos.Y, spriteSize, spriteSize); //initial draw size is the size of the sprite
        }

        public void setTargetLocation(Vector2 targetIn)
        {
            targetLocation = targetIn;
        }

        /// <summary>
        /// Counts whole squares covered, e.g. a width of 64 with spriteSize 32 gives 2.
        /// </summary>
        public int getGridSquaresWidth()
        {
            return drawSize.Width / spriteSize;
        }

        public int getGridSquaresHeight()
        {
            return drawSize.Height / spriteSize;
        }

        public Grid.GemType getColour()
        {
            return type;
        }

        public Rectangle getDrawSize()
        {
            return drawSize;
        }

        //for working out stances
        public void makeWider()
        {
            drawSize.Width += spriteSize;
        }

        public void makeHigher()
        {
            drawSize.Height += spriteSize;
        }

        /// <summary>
        /// Marking the top left also counts the gem as accounted for, so the same pass does not
        /// pick it up again.
        /// </summary>
        public void setTopLeft()
        {
            accountedFor = true;
            topLeft = true;
        }

        public bool getTopLeft()
        {
            return topLeft;
        }

        public void accountFor()
        {
            accountedFor = true;
        }

        public void clear()
        {
            //reset accounted Vars
            accountedFor = false;
            topLeft = false;
            
            //reset draw size
            drawSize.Width = spriteSize;
            drawSize.Height = spriteSize;

            //reset X and Y
            drawSize.X = (int)targetLocation.X;
            drawSize.Y = (int)targetLocation.Y;
        }

        public bool isAccountedFor()
        {
            return accountedFor;
        }

        public bool moving()
        {
            if (targetLocation.X != pos.X || targetLocation.Y != pos.Y)
                return true;

            return false;
        }

        /// <summary>
        /// Moves the target by exactly one square; the visible position follows over later Update
        /// calls.
        /// </summary>
        public void moveX(bool moveRight)
        {
            if (moveRight)
                targetLocation.X += spriteSize;
            else
                targetLocation.X -= spriteSize;
        }

        public void moveY(bool moveDown)
        {
            if (moveDown)
                targetLocation.Y += spriteSize;
            else
                targetLocation.Y -= spriteSize;
        }
        
        /// <summary>
        /// Steps 10 pixels per call on one axis only, horizontal first, and Clamp keeps it from
        /// passing the target. From X 0 to a target of 32 it goes 10, 20, 30, 32, and only then
        /// does vertical movement start.
        /// </summary>
        public void Update()
        {
            int blockSpeed = 10;

            if (pos.X > targetLocation.X)
                pos.X = MathHelper.Clamp(pos.X - blockSpeed, targetLocation.X, pos.X);
            else if (pos.X < targetLocation.X)
                pos.X = MathHelper.Clamp(pos.X + blockSpeed, pos.X, targetLocation.X);
            else if (pos.Y < targetLocation.Y)
                pos.Y = MathHelper.Clamp(pos.Y + blockSpeed, pos.Y, targetLocation.Y);
            else if (pos.Y > targetLocation.Y)
                pos.Y = MathHelper.Clamp(pos.Y - blockSpeed, targetLocation.Y, pos.Y);
        }
    }
}
