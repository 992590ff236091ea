/*
 * Declares a class with a parameterless constructor and no state or behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace PuzzleFighter
{
    class StanceDisplay
    {
        public StanceDisplay()
        {

        }
    }
}
