using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PuzzleFighter
{
    /// <summary>
    /// Displaying a played character and their stats
    /// </summary>
    class Screen_PlayerStats 
    {
        //variables
        private Player                              player;
        private Vector2                             targetLocation;
        private Vector2                             currentLocation;
        
        /// <summary>
        /// Construct the screen with a player
        /// </summary>
        public Screen_PlayerStats(PlayerIndex index)
        {
        }
    }
}
