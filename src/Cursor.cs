/*
 * Keeps a cursor on a square grid of tiles and keeps its screen position in step with its grid
 * cell. moveX and moveY step the cell by one and clamp it, then recompute the pixel position from
 * the start position stored at construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PuzzleFighter
{
    class Cursor : Sprite
    {
        /// <summary>
        /// Pixel position of grid cell (0,0); every move measures from here, not from the current
        /// position.
        /// </summary>
        private Vector2 zero;
        private int gridSize;
        private int tileSize;
        private Point gridPos;

        public Cursor(Texture2D text, Vector2 posIn, int tileSizeIn, int gridSizeIn)
            : base(text, posIn, tileSizeIn * 2)
        {
            gridPos = new Point(0, 0);            
            zero = posIn;
            gridSize = gridSizeIn;
            tileSize = tileSizeIn;
        }

        public Cursor(Texture2D text, Vector2 posIn, int tileSizeIn, int gridSizeIn, Color colorIn)
            : base(text, posIn, tileSizeIn * 2, colorIn)
        {
            gridPos = new Point(0, 0);            
            zero = posIn;
            gridSize = gridSizeIn;
            tileSize = tileSizeIn;
        }

        public Point getGridPos()
        {
            return gridPos;
        }

        public void moveY(Boolean moveDown)
        {
            // Clamping to 0..gridSize-2 means a step past an edge leaves the cell unchanged; with
            // gridSize 8 the cell stays within 0..6, so the last row is never the cursor's cell.
            if(moveDown)
                gridPos.Y = (int)MathHelper.Clamp(gridPos.Y + 1, 0, gridSize - 2);
            else
                gridPos.Y = (int)MathHelper.Clamp(gridPos.Y - 1, 0, gridSize - 2);

            // With tileSize 32 and gridPos.Y 3, the inherited pos.Y becomes zero.Y + 96.
            pos.Y = zero.Y + tileSize * gridPos.Y;
        }

        public void moveX(Boolean moveRight)
        {
            if (moveRight)
                gridPos.X = (int)MathHelper.Clamp(gridPos.X + 1, 0, gridSize - 2);
            else
                gridPos.X = (int)MathHelper.Clamp(gridPos.X - 1, 0, gridSize - 2);

            pos.X = zero.X + tileSize * gridPos.X;
        }
    }
}
