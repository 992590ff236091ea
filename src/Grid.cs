/*
 * Runs one square board of coloured gems. It fills the cells with random gems and lets a gamepad
 * cursor rotate 2x2 groups. It finds same-coloured rectangles of at least 2x2, scores them, and on
 * removeGems discards them so the rest fall and new gems drop in from above. Each Update runs
 * scanForConnections once the scanForNewConnections flag is set and no gem is moving; rotate,
 * removeGems and Reset set that flag. The scan marks gems as accounted for, and calcScore,
 * checkForX2, Draw and removeGems all read those marks. Sounds are queued as flags and played in
 * the next Update, while flashes and falling discarded gems live in two lists that Update advances
 * and prunes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace PuzzleFighter
{
    /// <summary>
    /// Board state and behaviour for one player's grid. A cell's pixel position is gridPos plus
    /// SPRITE_SIZE times its column and row.
    /// </summary>
    class Grid
    {
        //The overlay for cubeblocks
        private const int SPRITE_SIZE = 55;
        /// <summary>
        /// Alpha for the translucent gem colours used by the player-controlled constructors; the
        /// constructor without controls uses 255 instead.
        /// </summary>
        private const byte ALPHA = 220;
        /// <summary>
        /// Per-instance colours, set by each constructor with its own alpha and handed to every new
        /// Gem by getRandomGem.
        /// </summary>
        private Color Red;
        private Color White;
        private Color Green;
        private Color Blue;
        /// <summary>
        /// getRandomGem pairs each kind with the Color field of the same name.
        /// </summary>
        public enum GemType
        {
            Blue,
            Green,
            Red,
            White
        }

        /// <summary>
        /// Cells per side. It is not a constant because two constructors overwrite it before any
        /// array is allocated, and every loop and the board's pixel size derive from it.
        /// </summary>
        private int GRID_SIZE = 8;
        private Texture2D gemSprite;
        private Texture2D border = null;
        /// <summary>
        /// Null for the grid built without user controls; Draw checks for that.
        /// </summary>
        public Cursor cursor;
        /// <summary>
        /// Pixel position of the top-left cell; getRandomGem, getGridSize and the border are all
        /// offset from it.
        /// </summary>
        private Vector2 gridPos;
        /// <summary>
        /// The gem carrying the power marker, or null. It is the same object as one cell in gems,
        /// so checks compare it by reference.
        /// </summary>
        private Gem powerGem = null;
        private Texture2D PowerGemSprite;
        private Texture2D x2Sprite;
        /// <summary>
        /// The gem carrying the x2 marker, or null; getRandomGem keeps it from being the same gem
        /// as powerGem.
        /// </summary>
        private Gem x2 = null;
        /// <summary>
        /// flashPowerBlock adds elapsed time to powerGemFlashCurrent and emits flashes each time
        /// the total reaches this one-second target.
        /// </summary>
        private TimeSpan powerGemFlashTarget = new TimeSpan(0, 0, 1);
        private TimeSpan powerGemFlashCurrent = new TimeSpan(0, 0, 0);
        /// <summary>
        /// Set by checkForPowerGem and checkForX2 when the special gem is in a match, and cleared
        /// by clearConnections at the start of each scan; removeGems uses them to drop the special
        /// references.
        /// </summary>
        private bool powerGemIncluded = false;
        private bool x2GemIncluded = false;
        /// <summary>
        /// Board cells indexed [column, row]. scanForConnections and the methods it calls
        /// dereference every cell, so they expect a full board.
        /// </summary>
        private Gem[,] gems;

        /// <summary>
        /// Snapshot of which cells were accounted for after the last scan. scanForConnections
        /// compares against it so that a match which already existed does not ping or flash again.
        /// </summary>
        private bool[,] prevGems;
        private Random rand;

        /// <summary>
        /// Per-direction sums of stick deflection. Once a sum passes analogTarget (15), the cursor
        /// steps again, giving repeat movement while the stick is held.
        /// </summary>
        private float analogUp = 0.0f, analogDown = 0.0f, analogLeft = 0.0f, analogRight = 0.0f, analogTarget = 15.0f;
        /// <summary>
        /// Gamepad state from the end of the previous controlled Update, used to detect buttons
        /// pressed this frame.
        /// </summary>
        private GamePadState prev;

        private Vector2 leftThumb = new Vector2(0.0f);
        /// <summary>
        /// Stick position from the previous moveAnalog call, used to detect the moment the stick
        /// crosses the dead zone.
        /// </summary>
        private float prevLeftThumbX = 0.0f, prevLeftThumbY = 0.0f;

        private SoundEffect ping;
        private SoundEffect shatter;
        private SoundEffect setCursorSound;
        /// <summary>
        /// Stereo pan for every sound: -0.8 for the left player, 0.8 for the right, and 0 for the
        /// grid without controls.
        /// </summary>
        private float pan = 0.0f;
        /// <summary>
        /// Sound requests raised during scanning or removal. Update plays each at most once and
        /// clears it, so many matches in one scan give one sound.
        /// </summary>
        private bool playPing = false;
        private bool playShatter = false;

        /// <summary>
        /// Last computed score: the accounted gem count plus any x2 bonus, recomputed on each scan.
        /// </summary>
        private int score = 0;

        /// <summary>
        /// Removed gems that are still animating; while any remain, isIdle returns false.
        /// </summary>
        private List<discardedGem> discardedGems;
        /// <summary>
        /// Active flash effects; while any remain, isIdle also returns false.
        /// </summary>
        private List<BlockFlash> blockFlash;

        /// <summary>
        /// Set whenever the board changes. Update runs the scan only once no gem is moving, then
        /// clears it.
        /// </summary>
        private bool scanForNewConnections;

        /// <summary>
        /// Starts up the cubeblocks side of the game, plain without any external manipulations
        /// </summary>
        public Grid(ContentManager content, Vector2 gridPosIn, bool leftPlayer)
        {
            // Default 8x8 board at the given position, with translucent colours.
            Red = new Color(255, 0, 0, ALPHA);
            Green = new Color(0, 255, 0, ALPHA);
            Blue = new Color(0, 0, 255, ALPHA);
            White = new Color(255, 255, 255, ALPHA);
            gridPos = gridPosIn;
            PowerGemSprite = content.Load<Texture2D>("Misc\\PowerGem");
            x2Sprite = content.Load<Texture2D>("Misc\\x2");
            gemSprite = content.Load<Texture2D>("Gems\\gem");
            border = content.Load<Texture2D>("Misc\\Border");
            // Created after gridPos is set, since the cursor takes the board origin.
            cursor = new Cursor(content.Load<Texture2D>("Misc\\cursor"), gridPos, SPRITE_SIZE, GRID_SIZE, Color.Red);

            ping = content.Load<SoundEffect>("Sounds\\ping");
            shatter = content.Load<SoundEffect>("Sounds\\shatter");
            setCursorSound = content.Load<SoundEffect>("Sounds\\setCursor");
            playShatter = false;
            playPing = false;

            rand = new Random();

            // prevGems must match gems in size, since RememberSquares and the scan index both with
            // the same bounds.
            gems = new Gem[GRID_SIZE, GRID_SIZE];
            prevGems = new bool[GRID_SIZE, GRID_SIZE];

            discardedGems = new List<discardedGem>();
            blockFlash = new List<BlockFlash>();

            //fill in empty squares for grid.
            replaceMissingGems();

            //set the pan to the correc side.
            setPan(leftPlayer);

            //set up the power gem, and power x2 for the game.
            powerGem = null;
            // Both references are cleared after the board is filled, so any gem picked as special
            // during the fill ends up plain and the game starts without special gems.
            x2 = null;
            x2GemIncluded = false;
            // Takes the first snapshot for the scan's new-match test; the scan itself waits for
            // the first Update.
            RememberSquares();
            scanForNewConnections = true;
        }
        /// <summary>
        /// Build the grid (without user controls)
        /// </summary>
        public Grid(ContentManager content, Vector2 gridPosIn, int gridSizeIn)
        {
            // GRID_SIZE is set first because the arrays, the fill loops and every later method
            // size themselves from it. This board uses opaque colours, no border and no cursor.
            GRID_SIZE = gridSizeIn;
            Red = new Color(255, 0, 0, 255);
            Green = new Color(0, 255, 0, 255);
            Blue = new Color(0, 0, 255, 255);
            White = new Color(255, 255, 255, 255);
            gridPos = gridPosIn;
            PowerGemSprite = content.Load<Texture2D>("Misc\\PowerGem");
            x2Sprite = content.Load<Texture2D>("Misc\\x2");
            gemSprite = content.Load<Texture2D>("Gems\\gem");
            border = null;
            cursor = null;

            ping = content.Load<SoundEffect>("Sounds\\ping");
            shatter = content.Load<SoundEffect>("Sounds\\shatter");
            setCursorSound = content.Load<SoundEffect>("Sounds\\setCursor");
            playShatter = false;
            playPing = false;

            rand = new Random();

            gems = new Gem[GRID_SIZE, GRID_SIZE];
            prevGems = new bool[GRID_SIZE, GRID_SIZE];

            discardedGems = new List<discardedGem>();
            blockFlash = new List<BlockFlash>();

            //fill grid.
            for(int i = 0;i<GRID_SIZE;i++)
            {
                // Unlike replaceMissingGems, gems are placed straight at their cells, so nothing
                // falls in.
                for(int j = 0;j<GRID_SIZE;j++)
                    gems[i,j] = getRandomGem(i,j);
            }
            //set up power gem and power x2 for the game.
            powerGem = null;
            x2 = null;
            // Centre pan, since this board belongs to neither side.
            pan = 0.0f;

            //initial scan for connections.
            RememberSquares();
            scanForNewConnections = true;

        }
        /// <summary>
        /// Build the grid with user controls, specify if left or right player (based on which screen/controller currently controls the cursor)
        /// </summary>
        public Grid(ContentManager content, Vector2 gridPosIn, bool leftPlayer, int gridSizeIn)
        {
            // Same setup as the sized board, but with a cursor and border; the board's position is
            // computed from the back-buffer size below.
            GRID_SIZE = gridSizeIn;
            Red = new Color(255, 0, 0, ALPHA);
            Green = new Color(0, 255, 0, ALPHA);
            Blue = new Color(0, 0, 255, ALPHA);
            White = new Color(255, 255, 255, ALPHA);
            PowerGemSprite = content.Load<Texture2D>("Misc\\PowerGem");
            x2Sprite = content.Load<Texture2D>("Misc\\x2");
            gemSprite = content.Load<Texture2D>("Gems\\gem");
            border = content.Load<Texture2D>("Misc\\Border");

            ping = content.Load<SoundEffect>("Sounds\\ping");
            shatter = content.Load<SoundEffect>("Sounds\\shatter");
            setCursorSound = content.Load<SoundEffect>("Sounds\\setCursor");

            /*
             * First Calculate the grid position.
             */
            gridPos = new Vector2(240, CuBlocks.BackBufferHeight / 2 - (SPRITE_SIZE * GRID_SIZE) / 2);
            // The Y above centres the board vertically: with GRID_SIZE 8 the board is 440 px tall,
            // so Y is half the back-buffer height minus 220. X starts at 240 and is shifted left
            // by CuBlocks.DefaultOffset.
            gridPos.X = gridPos.X - CuBlocks.DefaultOffset;
            // Created only after gridPos is final, because the cursor receives that origin.
            cursor = new Cursor(content.Load<Texture2D>("Misc\\cursor"), gridPos, SPRITE_SIZE, GRID_SIZE, Color.Red);
            playShatter = false;
            playPing = false;

            rand = new Random();

            gems = new Gem[GRID_SIZE, GRID_SIZE];
            prevGems = new bool[GRID_SIZE, GRID_SIZE];

            discardedGems = new List<discardedGem>();
            blockFlash = new List<BlockFlash>();

            //fill grid.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                // Gems are placed directly at their cells, as on the board without controls.
                for (int j = 0; j < GRID_SIZE; j++)
                    gems[i, j] = getRandomGem(i, j);
            }
            setPan(leftPlayer);

            //set up power gem and power x2 for the game.
            powerGem = null;
            x2 = null;

            //initial scan for connections.
            RememberSquares();
            scanForNewConnections = true;
        }
        /// <summary>
        /// Return the size of the grid (x,y,w,h)
        /// </summary>
        public Rectangle getGridSize()
        {
            // Board bounds in pixels: with GRID_SIZE 8, the width and height are 8 * 55 = 440.
            return new Rectangle((int)gridPos.X, (int)gridPos.Y, SPRITE_SIZE * GRID_SIZE, SPRITE_SIZE * GRID_SIZE);
        }

        /// <summary>
        /// Recolours the cursor, plays the cursor sound at half volume with the given pitch and
        /// this board's pan, and adds a flash covering the cursor's square in its new colour code.
        /// </summary>
        public void setCursor(Color color, float pitch)
        {
            cursor.setColor(color);
            setCursorSound.Play(0.5f, pitch, pan);
            blockFlash.Add(new BlockFlash(cursor.getColorCode(), new Rectangle((int)cursor.getPos().X, (int)cursor.getPos().Y, cursor.getSize(), cursor.getSize()), cursor.getTexture()));
        }
        /// <summary>
        /// Specifies on how the sound effects are panned
        /// </summary>
        private void setPan(bool isLeft){
            // Pan runs from -1 (full left) to 1 (full right); 0.8 leans each player's sounds to
            // their side without silencing the other speaker.
            if (isLeft)
                pan = -0.8f;
            else
                pan = 0.8f;
        }

        /// <summary>
        /// return the score after the comparison algorithm
        /// </summary>
        public int getScore()
        {
            // Only scans update this, so it reflects the board as of the last scanForConnections.
            return score;
        }
        
        /// <summary>
        /// Remove the blocks between matching player.
        /// </summary>
        public void removeGems()
        {
            // Moves every accounted-for gem into discardedGems along with the sum of its column
            // and row (0 at top-left, 14 at bottom-right on 8x8), then drops and refills the
            // board.
            for(int i = 0;i<GRID_SIZE;i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    if (gems[i, j] != null  && gems[i,j].isAccountedFor() == true)
                    {
                        playShatter = true;
                        discardedGems.Add(new discardedGem(gems[i,j],(i+j)));
                        gems[i, j] = null;
                    }
                }
            }
            // A special gem is dropped only if it was part of the match just removed; otherwise it
            // stays on the board.
            if (powerGemIncluded == true)
                powerGem = null;
            if (x2GemIncluded == true)
                x2 = null;
            // Order matters: dropping first packs the remaining gems to the bottom, so
            // replaceMissingGems then fills only the cells left empty at the top of each column.
            dropGems();
            replaceMissingGems();
            // The new layout may hold fresh matches, so the next Update rescans once falling has
            // stopped.
            scanForNewConnections = true;
        }

        /// <summary>
        /// Removes gems from the board in series, generally used for the power gem, or for a level reset
        /// </summary>
        public void removeAll()
        {
            // Moves every cell into discardedGems and leaves the whole board null. Nothing here
            // refills it or clears the special references or the rescan flag, so a refill such as
            // Reset must follow before code that reads the cells.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    discardedGems.Add(new discardedGem(gems[i, j],(i+j)));
                    gems[i, j] = null;
                }
            }
        }
        /// <summary>
        /// Remove the entire grid, then refill it.
        /// </summary>
        public void Reset()
        {
            // Empties the board without the discard animation, refills it with gems that enter
            // from above, and requests a rescan.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    gems[i,j] = null;
                }
            }
            // The refill runs before the special references are cleared below, so any special gem
            // it picks becomes plain.
            replaceMissingGems();
            scanForNewConnections = true;

            /*
             * Reset up power gem and power x2 for the game.
             */
            powerGem = null;
            x2 = null;
            x2GemIncluded = false;
            powerGemIncluded = false;
        }
        /// <summary>
        /// Check the grid for empty blocks, then returns a new gem to that location, off-screen.
        /// </summary>
        private void replaceMissingGems()
        {
            // Fills each null cell with a new random gem. The gem's target is its own cell, and it
            // starts one cell above the top edge (Y = -55), so it enters from above.
            for(int i = 0;i<GRID_SIZE;i++)
            {
                for(int j = 0;j<GRID_SIZE;j++)
                {
                    if (gems[i,j] == null)
                    {
                        gems[i,j] = getRandomGem(i,j);
                        // The target is set first, because getPos still holds the cell position
                        // that getRandomGem assigned; the next line then moves the start
                        // off-screen.
                        gems[i,j].setTargetLocation(gems[i,j].getPos());
                        gems[i,j].setPos(new Vector2(gems[i,j].getPos().X,-1*SPRITE_SIZE)); 
                    }
                }
            }
        }
        /// <summary>
        /// Scan the grid from bottom to top, and then drop blocks on top of empty blocks.
        /// </summary>
        private void dropGems()
        {
            // Rows are walked from the second-lowest upward, so the cells below have already
            // settled and one pass is enough. The while loop shifts a gem down one cell per step,
            // calling moveY(true) each time, while the cell below is empty. For example, in a
            // column of 8 with rows 6 and 7 empty, the gem at row 5 moves twice to row 7, then row
            // 4 moves to row 6.
            for (int i = GRID_SIZE - 2; i >= 0; i--)
            {
                for (int j = GRID_SIZE - 1; j >= 0; j--)
                {
                    //start drop.
                    int adjustment = 0;
                    // The bound check stops at the bottom row, and the non-null check skips cells
                    // that are empty to begin with.
                    while (i + adjustment + 1 < GRID_SIZE && gems[j, i + adjustment + 1] == null && gems[j, i + adjustment] != null)
                    {
                        gems[j, i + adjustment].moveY(true);
                        gems[j, i + adjustment + 1] = gems[j, i + adjustment];
                        gems[j, i + adjustment] = null;
                        adjustment++;
                    }
                    
                }
            }
        }
        /// <summary>
        /// Creates a random gem with a random possibility of a power gem or power x2.
        /// </summary>
        private Gem getRandomGem(int x, int y)
        {
            // Picks one of four colours with equal chance and places the gem at the pixel position
            // of cell (x, y).
            Gem toReturn = null;
            switch (rand.Next(4))
            {
                case 0:
                    toReturn = new Gem(gemSprite, new Vector2(gridPos.X + (SPRITE_SIZE * x), gridPos.Y + (SPRITE_SIZE * y)), GemType.Blue, Blue, SPRITE_SIZE);
                    break;
                case 1:
                    toReturn = new Gem(gemSprite, new Vector2(gridPos.X + (SPRITE_SIZE * x), gridPos.Y + (SPRITE_SIZE * y)), GemType.Red, Red, SPRITE_SIZE);
                    break;
                case 2:
                    toReturn = new Gem(gemSprite, new Vector2(gridPos.X + (SPRITE_SIZE * x), gridPos.Y + (SPRITE_SIZE * y)), GemType.White, White, SPRITE_SIZE);
                    break;
                case 3:
                    toReturn = new Gem(gemSprite, new Vector2(gridPos.X + (SPRITE_SIZE * x), gridPos.Y + (SPRITE_SIZE * y)), GemType.Green, Green, SPRITE_SIZE);
                    break;
            }
            // While no power gem exists, each new gem has a 1 in 200 chance of becoming it:
            // Next(200) returns 0 to 199, and only 1 qualifies.
            if (powerGem == null && toReturn != x2)
            {
                if (rand.Next(200) == 1)
                {
                    powerGem = toReturn;
                }
            }
            // The x2 gets the same 1 in 200 roll; the powerGem test stops a gem just made the
            // power gem from also becoming the x2.
            if (x2 == null && toReturn != powerGem)
            {
                if (rand.Next(200) == 1)
                {
                    x2 = toReturn;
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Returns true or false if the specified gem is not moving, and all adgacent blocks are also not moving.
        /// </summary>
        public bool isIdle(Point gridPos)
        {
            // Idle means no discarded gem or flash is still animating and the gem at the given
            // cell is not moving; neighbouring cells are not checked. The parameter hides the
            // gridPos field and is a cell index, not pixels.
            if (discardedGems.Count != 0 || blockFlash.Count != 0 || gems[gridPos.X, gridPos.Y].moving() == true)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Returns true or false, if there are any moving blocks on the grid.
        /// </summary>
        private bool hasMovingBlocks()
        {
            // Returns true at the first moving gem found; both Update methods use this to delay
            // scanning until all falling and rotating has finished.
            for (int j = 0; j < GRID_SIZE; j++)
            {
                for (int i = 0; i < GRID_SIZE; i++)
                {
                    if (gems[i, j].moving() == true && gems[i, j] != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Rotate the specified block either clockwise or counter clockwise.
        /// </summary>
        public void rotate(bool clockwise, Point gridPos)
        {
            // Turns the 2x2 group whose top-left cell is gridPos. Each gem gets a one-cell move
            // (true meaning right or down), and the array is cycled to match. Clockwise, the
            // top-left goes right, top-right down, bottom-right left and bottom-left up. gridPos.X
            // + 1 and gridPos.Y + 1 must both lie inside the board.
            if (clockwise)
            {
                gems[gridPos.X, gridPos.Y].moveX(true);
                gems[gridPos.X + 1, gridPos.Y].moveY(true);
                gems[gridPos.X + 1, gridPos.Y + 1].moveX(false);
                gems[gridPos.X, gridPos.Y + 1].moveY(false);
                // The array cycle mirrors the moves: each cell receives the gem moving into it,
                // with temp holding the old top-left until the last assignment.
                Gem temp = gems[gridPos.X, gridPos.Y];
                gems[gridPos.X, gridPos.Y] = gems[gridPos.X, gridPos.Y + 1];
                gems[gridPos.X, gridPos.Y + 1] = gems[gridPos.X + 1, gridPos.Y + 1];
                gems[gridPos.X + 1, gridPos.Y + 1] = gems[gridPos.X + 1, gridPos.Y];
                gems[gridPos.X + 1, gridPos.Y] = temp;
            }
            else
            {
                // Counter-clockwise: top-left goes down, bottom-left right, bottom-right up and
                // top-right left.
                gems[gridPos.X, gridPos.Y].moveY(true);
                gems[gridPos.X, gridPos.Y + 1].moveX(true);
                gems[gridPos.X + 1, gridPos.Y + 1].moveY(false);
                gems[gridPos.X + 1, gridPos.Y].moveX(false);
                Gem temp = gems[gridPos.X, gridPos.Y];
                gems[gridPos.X, gridPos.Y] = gems[gridPos.X + 1, gridPos.Y];
                gems[gridPos.X + 1, gridPos.Y] = gems[gridPos.X + 1, gridPos.Y + 1];
                gems[gridPos.X + 1, gridPos.Y + 1] = gems[gridPos.X, gridPos.Y + 1];
                gems[gridPos.X, gridPos.Y + 1] = temp;
            }
            // Requests a rescan, which runs once the rotated gems stop moving.
            scanForNewConnections = true;
        }
        /// <summary>
        /// Algorithm for checking then entire grid for blocks that can be culled together.
        /// </summary>
        private void scanForConnections()
        {
            // Starts from a board with no marks, so each scan rebuilds every match from scratch.
            clearConnections();
            // Only cells that can be the top-left of a 2x2 are tried, hence the - 1 on both
            // bounds. Cells are tried row by row, left to right, and each block grows right and
            // down from the first 2x2 found.
            for (int y = 0; y < GRID_SIZE-1; y++)
            {
                for (int x = 0; x < GRID_SIZE-1; x++)
                {
                    /*
                     * Run a check that checks if this block has already been accounted for 
                     * (as part of a previous square)
                     * then run a check on if the top of this square, the right of this square,
                     * the bottom of this square, has the same color.
                     */
                    if (gems[x, y].isAccountedFor() == false && 
                        gems[x + 1, y].isAccountedFor() == false && 
                        gems[x, y + 1].isAccountedFor() == false && 
                        gems[x + 1, y + 1].isAccountedFor() == false && 
                        gems[x, y].getColour() == gems[x + 1, y].getColour() && 
                        gems[x, y].getColour() == gems[x, y + 1].getColour() &&
                        gems[x, y].getColour() == gems[x+1, y+1].getColour())
                    {
                        // This gem becomes the block's anchor: Draw renders the whole block from
                        // it, and flashPowerBlock looks for this mark.
                        gems[x, y].setTopLeft();
                        // alreadyPlayed stays true only if every cell the block adds was also
                        // accounted for in the last scan, meaning the match is not new.
                        bool alreadyPlayed = true;
                        bool nextRowMatches = true;
                        //Widen the square
                        int width = 1;
                        // Widens while the next column matches in both rows and is free; x + width
                        // < GRID_SIZE guards the index. Only the top-row cell is accounted for
                        // here, and the height loop accounts for the rows below. Column x + 1
                        // always passes the first time, since the 2x2 test above checked it.
                        while (x + width < GRID_SIZE &&
                            gems[x, y].getColour() == gems[x + width, y].getColour() &&
                            gems[x, y].getColour() == gems[x + width, y + 1].getColour() &&
                            gems[x + width, y].isAccountedFor() == false &&
                            gems[x + width, y + 1].isAccountedFor() == false
                            )
                        {
                            gems[x, y].makeWider();
                            gems[x + width, y].accountFor();
                            if (prevGems[x + width, y] == false)
                            {
                                alreadyPlayed = false;
                                playPing = true;
                            }
                            width++;
                            
                        }
                        //Increase the square's height.
                        int height = 1;
                        // Grows downward one full row at a time. The row must be inside the board,
                        // and every cell across the block's width must match and be free. The y +
                        // height == GRID_SIZE test comes first, so the short-circuit never indexes
                        // past the last row. Example: for a 3-wide red block on rows 0 and 1,
                        // where row 2 is red in only two of its columns, row 1 is accounted for,
                        // makeHigher is called once, and growth stops at row 2.
                        while (nextRowMatches)
                        {
                            for (int i = 0; i < gems[x, y].getGridSquaresWidth(); i++)
                            {
                                if (y + height == GRID_SIZE || gems[x + i, y + height].getColour() != gems[x, y].getColour() || gems[x+i,y+height].isAccountedFor())
                                {
                                    nextRowMatches = false;
                                }
                            }
                            if (nextRowMatches == true)
                            {
                                for (int i = 0; i < gems[x, y].getGridSquaresWidth(); i++)
                                {
                                    gems[x + i, y + height].accountFor();
                                    if (prevGems[x + i, y + height] == false)
                                    {
                                        alreadyPlayed = false;
                                        playPing = true;
                                    }
                                }
                                gems[x, y].makeHigher();
                            }
                            // height advances even on the failing pass, but by then nextRowMatches
                            // has already ended the loop.
                            height++;
                        }
                        // Flash and ping only for blocks that contain at least one newly matched
                        // cell.
                        if (!alreadyPlayed)
                            blockFlash.Add(new BlockFlash(gems[x, y].getColorCode(), gems[x, y].getDrawSize(), gemSprite));
                    }
                }
            }
            //check the special cases.
            checkForPowerGem();

            // The snapshot is taken after the power gem marks and before scoring, so the next scan
            // can tell new cells apart.
            RememberSquares();
            // The base score is the accounted count; checkForX2 must run after this assignment
            // because it adds its bonus onto score.
            score = calcScore();
            checkForX2();
        }
        /// <summary>
        /// Check if the power x2 is part of the match
        /// </summary>
        private void checkForX2()
        {
            // If the x2 gem is in a match, adds one point for every accounted gem of its colour
            // anywhere on the board, not only in its own block. Example: 10 accounted gems, 6 of
            // them in the x2's colour, give 10 + 6 = 16. The x2 fills a single cell, so the bonus
            // is added once.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    if (gems[i, j].isAccountedFor() && gems[i, j] == x2)
                    {
                        x2GemIncluded = true;

                        for (int k = 0; k < GRID_SIZE; k++)
                        {
                            for (int w = 0; w < GRID_SIZE; w++)
                            {
                                if (gems[w, k].getColour() == x2.getColour() && gems[w, k].isAccountedFor())
                                    score = score + 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Check if the power gems are part of the match
        /// </summary>
        private void checkForPowerGem()
        {
            // If the power gem is in a match, every unmatched gem of its colour gets the top-left
            // mark, which flashPowerBlock then uses to flash them. Only that mark is set here;
            // accountFor is not called. The return ends the search at the first hit.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    if (gems[i, j].isAccountedFor() && gems[i,j] == powerGem)
                    {
                        powerGemIncluded = true;
                        for (int k = 0; k < GRID_SIZE; k++)
                        {
                            for (int w = 0; w < GRID_SIZE; w++)
                            {
                                if (gems[w, k].getColour() == powerGem.getColour() && gems[w,k].isAccountedFor() == false)
                                    gems[w, k].setTopLeft();
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Remember the gems that were flagged this iteration of the scanning algorithm, won't play those blocks sound again
        /// </summary>
        private void RememberSquares()
        {
            // Copies every cell's accounted flag into prevGems.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    if (gems[i, j].isAccountedFor())
                        prevGems[i, j] = true;
                    else
                        prevGems[i, j] = false;
                }
            }
        }
        /// <summary>
        /// Clear the grid of accounted flags.
        /// </summary>
        private void clearConnections()
        {
            // Resets both special-inclusion flags and calls clear on every gem, so the scan starts
            // from no matches.
            powerGemIncluded = false;
            x2GemIncluded = false;
            for (int i = 0;i<GRID_SIZE;i++)
                for (int j = 0; j < GRID_SIZE; j++)
                    gems[i, j].clear();
        }
        /// <summary>
        /// Reset the analog, used for analog movements of the cursor
        /// </summary>
        private void resetAnalog()
        {
            // Zeroes all four sums together, so a repeat step on one axis also restarts the count
            // on the others.
            analogRight = 0.0f;
            analogLeft = 0.0f;
            analogUp = 0.0f;
            analogDown = 0.0f;
        }

        /// <summary>
        /// Moves the cursor if there is enough input given by the analog stick\
        /// </summary>
        private void moveAnalog(PlayerIndex index)
        {
            // The cursor steps once as soon as the stick crosses the 0.3 dead zone, then again
            // whenever the summed deflection passes analogTarget. Held fully right at 1.0, the
            // first call steps and sums 1.0; the sum passes 15 on the 16th call, which steps and
            // resets, so repeats follow every 16 calls. At 0.5 the first repeat takes 31 calls.
            float leftDeadZone = 0.3f;
            leftThumb = GamePad.GetState(index).ThumbSticks.Left;
            if (leftThumb.X > leftDeadZone)
            {
                if (prevLeftThumbX <= leftDeadZone)
                    cursor.moveX(true);
                analogRight = analogRight + leftThumb.X;
                if (analogRight > analogTarget)
                {
                    cursor.moveX(true);
                    resetAnalog();
                }
            }
            else
                analogRight = 0.0f;

            // Left and down add negative values, so their sums are compared with -analogTarget.
            if (leftThumb.X < -leftDeadZone)
            {
                if (prevLeftThumbX >= -leftDeadZone)
                    cursor.moveX(false);
                analogLeft = analogLeft + leftThumb.X;
                if (analogLeft < -analogTarget)
                {
                    cursor.moveX(false);
                    resetAnalog();
                }
            }
            else
                analogLeft = 0.0f;
            // Stick Y is positive when pushed up, so up maps to moveY(false), as the D-pad up
            // does.
            if (leftThumb.Y > leftDeadZone)
            {
                if (prevLeftThumbY <= leftDeadZone)
                    cursor.moveY(false);
                analogUp = analogUp + leftThumb.Y;
                if (analogUp > analogTarget)
                {
                    cursor.moveY(false);
                    resetAnalog();
                }
            }
            else
                analogUp = 0.0f;

            if (leftThumb.Y < -leftDeadZone)
            {
                if (prevLeftThumbY >= -leftDeadZone)
                    cursor.moveY(true);
                analogDown = analogDown + leftThumb.Y;
                if (analogDown < -analogTarget)
                {
                    cursor.moveY(true);
                    resetAnalog();
                }
            }
            else
                analogDown = 0.0f;

            // Stored last so the next call can detect a fresh crossing of the dead zone.
            prevLeftThumbX = leftThumb.X;
            prevLeftThumbY = leftThumb.Y;
        }
        /// <summary>
        /// User input is made to move the cursor
        /// </summary>
        private bool moveCurser(PlayerIndex index)
        {
            // Each button acts only on the frame it goes from released to pressed, compared with
            // prev. LB, B or X rotates counter-clockwise, and RB, A or Y rotates clockwise. The
            // else-if allows at most one rotation per call, with the counter-clockwise group
            // checked first.
            bool rotated = false;
            if (GamePad.GetState(index).Buttons.LeftShoulder == ButtonState.Pressed && prev.Buttons.LeftShoulder == ButtonState.Released && cursor != null
                || GamePad.GetState(index).Buttons.B == ButtonState.Pressed && prev.Buttons.B == ButtonState.Released && cursor != null
                || GamePad.GetState(index).Buttons.X == ButtonState.Pressed && prev.Buttons.X == ButtonState.Released && cursor != null)
            {
                rotated = true;
                rotate(false, cursor.getGridPos());
            }
            else if (GamePad.GetState(index).Buttons.RightShoulder == ButtonState.Pressed && prev.Buttons.RightShoulder == ButtonState.Released && cursor != null
                || GamePad.GetState(index).Buttons.A == ButtonState.Pressed && prev.Buttons.A == ButtonState.Released && cursor != null
                || GamePad.GetState(index).Buttons.Y == ButtonState.Pressed && prev.Buttons.Y == ButtonState.Released && cursor != null)
            {
                rotated = true;
                rotate(true, cursor.getGridPos());
            }
            // Stick movement runs on every call, independently of the D-pad, so both can step the
            // cursor in one frame.
            moveAnalog(index);
            // D-pad directions are exclusive per call, checked in the order up, down, left, right.
            if (GamePad.GetState(index).DPad.Up == ButtonState.Pressed && prev.DPad.Up == ButtonState.Released && cursor != null)
            {
                cursor.moveY(false);
            }
            else if (GamePad.GetState(index).DPad.Down == ButtonState.Pressed && prev.DPad.Down == ButtonState.Released && cursor != null)
            {
                cursor.moveY(true);
            }
            else if (GamePad.GetState(index).DPad.Left == ButtonState.Pressed && prev.DPad.Left == ButtonState.Released && cursor != null)
            {
                cursor.moveX(false);
            }
            else if (GamePad.GetState(index).DPad.Right == ButtonState.Pressed && prev.DPad.Right == ButtonState.Released && cursor != null)
            {
                cursor.moveX(true);
            }
            return rotated;
            
        }
        /// <summary>
        /// Move each block, if it is moving
        /// </summary>
        private void moveBlocks()
        {
            // Calls Update once on each non-null gem; each gem handles its own motion.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    if (gems[i, j] != null)
                        gems[i, j].Update();
                }
            }
        }
        /// <summary>
        /// Calculate the score -- number of accounted gems on the grid.
        /// </summary>
        private int calcScore()
        {
            // Counts accounted cells; on an 8x8 board the result ranges from 0 to 64.
            int value = 0;
            for (int i = 0; i < GRID_SIZE; i++)
                for (int j = 0; j < GRID_SIZE; j++)
                    if (gems[i, j].isAccountedFor())
                    {
                        value++;
                    }
            return value;
        }
        /// <summary>
        /// Update the coloured block flashing when a match is made
        /// </summary>
        private void UpdateFlashingBlocks(GameTime gameTime)
        {
            // Advances each flash and removes it from the list once it reports not visible.
            for (int i = 0; i < blockFlash.Count; i++)
            {
                blockFlash[i].Update(gameTime);
                if (blockFlash[i].isVisible() == false)
                {
                    blockFlash.Remove(blockFlash[i]);
                }
            }
        }
        /// <summary>
        /// Update the discarding of the blocks to the floor of the screen.
        /// </summary>
        private void UpdateDiscarded(GameTime gameTime)
        {
            // Advances each discarded gem and removes it once its Y passes 800 pixels.
            for (int i = 0; i < discardedGems.Count; i++)
            {
                discardedGems[i].Update(gameTime);
                if (discardedGems[i].gem.getPos().Y > 800)
                {
                    discardedGems.Remove(discardedGems[i]);
                }
            }
        }

        /// <summary>
        /// Flash the Power Gem 
        /// </summary>
        private void flashPowerBlock(GameTime gameTime)
        {
            // Each time a full second accumulates, the timer restarts from zero (dropping any
            // excess) and flashes are added.
            powerGemFlashCurrent = powerGemFlashCurrent + gameTime.ElapsedGameTime;
            if (powerGemFlashCurrent >= powerGemFlashTarget)
            {
                powerGemFlashCurrent = new TimeSpan(0, 0, 0);
                // With the power gem in a match, every gem of its colour carrying the top-left
                // mark flashes, which covers both block anchors and the gems checkForPowerGem
                // marked. Otherwise only the power gem itself flashes.
                if (powerGem != null  && powerGemIncluded)
                {
                    for (int i = 0; i < GRID_SIZE; i++)
                    {
                        for (int j = 0; j < GRID_SIZE; j++)
                        {
                            if (gems[i, j].getColour() == powerGem.getColour() && gems[i,j].getTopLeft())
                            {
                                blockFlash.Add(new BlockFlash(gems[i, j].getColorCode(), gems[i, j].getDrawSize(), gemSprite));
                            }
                        }
                    }
                }
                else if (powerGem != null)
                {
                    blockFlash.Add(new BlockFlash(powerGem.getColorCode(), powerGem.getDrawSize(), gemSprite));
                }
                // The x2 flashes only while it is not part of a match.
                if (x2 != null && x2.isAccountedFor() == false)
                {
                    blockFlash.Add(new BlockFlash(x2.getColorCode(), x2.getDrawSize(), gemSprite));
                }
            }
        }
        /// <summary>
        /// Update the non-controllable grid (used for the attack/defend grid)
        /// </summary>

        public void Update(GameTime gameTime)
        {
            // Gems move before the scan check here, while the controlled Update scans first;
            // either way, scanning waits until hasMovingBlocks reports nothing moving.
            moveBlocks();
            if (scanForNewConnections && !hasMovingBlocks())
            {
                scanForConnections();
                scanForNewConnections = false;
            }
            if (playPing == true)
            {
                // rand.NextDouble gives a pitch from 0 up to just below 1, which lies between
                // normal pitch and one octave up.
                ping.Play(1.0f, (float)rand.NextDouble(), pan);
                playPing = false;
            }
            if (playShatter == true)
            {
                shatter.Play(1.0f, (float)rand.NextDouble(), pan);
                playShatter = false;
            }

            UpdateDiscarded(gameTime);
            UpdateFlashingBlocks(gameTime);
            flashPowerBlock(gameTime);
        }

        /// <summary>
        /// Update the cube blocks with user input and all other updating
        /// </summary>

        public bool Update(PlayerIndex index, GameTime gameTime, bool committed, bool gameOver)
        {
            bool rotated = false;
            // Scanning runs before input handling and before the gems move this frame.
            if (scanForNewConnections && !hasMovingBlocks())
            {
                scanForConnections();
                scanForNewConnections = false;
            }
            // Input is read only when the gem under the cursor exists and is still, the player has
            // not committed, and the game is not over.
            if (gems[cursor.getGridPos().X, cursor.getGridPos().Y] != null && !gems[cursor.getGridPos().X, cursor.getGridPos().Y].moving() && !committed && !gameOver)
                if(cursor != null)
                    rotated = moveCurser(index);
            moveBlocks();
            if (playPing == true)
            {
                ping.Play(1.0f, (float)rand.NextDouble(), pan);
                playPing = false;
            }
            if (playShatter == true)
            {
                shatter.Play(1.0f, (float)rand.NextDouble(), pan);
                playShatter = false;
            }

            UpdateDiscarded(gameTime);
            UpdateFlashingBlocks(gameTime);
            flashPowerBlock(gameTime);

            // Must stay last: the next call's edge tests compare against this frame's state,
            // including presses made while input was ignored.
            prev = GamePad.GetState(index);
            return rotated;
        }

        /// <summary>
        /// Draw the gem sprites, and related items in order on the specified spriteBatch, 
        /// higher numbers are behind lower numbers (ex: 1.0 is in front of 0.5)
        /// </summary>

        public void Draw(SpriteBatch spriteBatch)
        {
            // Unmatched or still-moving gems draw at their own size at depth 0.5. A settled
            // matched gem draws only if it is a block's top-left, using getDrawSize to cover the
            // whole block at depth 0.51; the block's other cells are not drawn separately.
            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    if (gems[i, j] != null && (!gems[i, j].isAccountedFor() || gems[i,j].moving()))
                    {
                        gems[i, j].Draw(spriteBatch, 0.5f);
                    }
                    else if (gems[i, j] != null && gems[i,j].getTopLeft())
                    {
                        gems[i, j].Draw(spriteBatch, 0.51f, gems[i,j].getDrawSize());
                    }
                }
            }
            // The power and x2 icons draw at their gem's current position at depth 0.4, so they
            // follow it while it moves.
            if (powerGem != null)
            {
                spriteBatch.Draw(PowerGemSprite, powerGem.getPos(), null, Color.White, 0, new Vector2(0), 1.0f, SpriteEffects.None, 0.4f);
            }
            if (x2 != null)
            {
                spriteBatch.Draw(x2Sprite, x2.getPos(), null, Color.White, 0, new Vector2(0), 1.0f, SpriteEffects.None, 0.4f);
            }
            // The border extends 10 pixels past each edge: for 8x8, 440 + 20 = 460 pixels square.
            int width = SPRITE_SIZE * GRID_SIZE + 20;
            if (border != null)
                spriteBatch.Draw(border, new Rectangle((int)gridPos.X - 10, (int)gridPos.Y - 10, width, width), null, Color.White, 0, new Vector2(0), SpriteEffects.None, 0.52f);
            // The cursor's depth of 0.49 lies between the icons' 0.4 and the gems' 0.5.
            if (cursor != null)
                cursor.Draw(spriteBatch, 0.49f);
            // Flashes and discarded gems draw themselves with their own settings.
            foreach (BlockFlash flash in blockFlash)
            {
                flash.Draw(spriteBatch);
            }
            foreach (discardedGem gem in discardedGems)
            {
                gem.Draw(spriteBatch);
            }
        }

    }
}
