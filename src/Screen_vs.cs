/*
 * Drives the versus lobby. The first gamepad to press A becomes player 1, and a different pad
 * becomes player 2. Each player is shown on a details panel that slides in from that player's side
 * of the screen. Pressing B on any pad clears both players and slides the panels back out; once
 * both panels allow exit, isBack turns true. When both panels are complete, a two-second wait sets
 * isCompleted. Meanwhile a grid behind the panels keeps moving because gems are rotated at random
 * cells. reset must supply the grid before Update or Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleFighter
{
    class Screen_vs
    {
        private ContentManager content;

        private SpriteFont commitedFont;
        private SpriteFont normalFont;

        private Player player1;
        private PlayerDetails player1Details;

        private Player player2;
        private PlayerDetails player2Details;

        private int BackBufferWidth;

        private bool completed;
        private bool back;

        private CuBlocks root;

        private TimeSpan timeToWait;
        private TimeSpan timePast;

        private Texture2D playerDetailsBackground;

        private bool player1Selected;
        private bool player2Selected;

        private Grid grid;

        Point pointToMove;

        Random rand;
        
        public Screen_vs(ContentManager contentIn, SpriteFont commitedFontIn, SpriteFont normalFontIn, int BackBufferWidthIn, CuBlocks rootIn)
        {
            root = rootIn;
            BackBufferWidth = BackBufferWidthIn;
            content = contentIn;
            playerDetailsBackground = content.Load<Texture2D>(@"Backgrounds\PlayerDetails");
           
            commitedFont = commitedFontIn;
            normalFont = normalFontIn;

            player1 = null;
            player2 = null;

            completed = false;
            back = false;

            rand = new Random();
            // Picks a random cell on a 55-pixel grid over the back buffer. For example, a width of
            // 1280 gives columns 0 to 22.
            pointToMove = new Point(rand.Next(CuBlocks.BackBufferWidth / 55), rand.Next(CuBlocks.BackBufferHeight / 55));

            int offset = 50;
            // Panels are centred vertically and sit 40 pixels lower. Player 1's panel starts just
            // off the left edge and targets 50 pixels in; player 2's starts at the right edge and
            // targets 50 pixels from it.
            int yHeight = CuBlocks.BackBufferHeight / 2 - playerDetailsBackground.Height / 2 + 40;
            player1Details = new PlayerDetails(playerDetailsBackground, new Vector2(-playerDetailsBackground.Width, yHeight),
                                               new Vector2(offset, yHeight), normalFont, root);
            player2Details = new PlayerDetails(playerDetailsBackground, new Vector2(CuBlocks.BackBufferWidth, yHeight),
                                               new Vector2(CuBlocks.BackBufferWidth - playerDetailsBackground.Width - offset, yHeight), normalFont, root);

            timeToWait = new TimeSpan(0, 0, 2);
            timePast = new TimeSpan(0, 0, 0);

            player1Selected = false;
            player2Selected = false;
        }

        /// <summary>
        /// Sends both panels back to their off-screen start positions. back is set later, in
        /// Update, once both panels report isOkToExit.
        /// </summary>
        private void exitVs()
        {
            int yHeight = CuBlocks.BackBufferHeight / 2 - playerDetailsBackground.Height / 2 + 40;
            player1Details.setTargetPos(new Vector2(-playerDetailsBackground.Width, yHeight));
            player2Details.setTargetPos(new Vector2(CuBlocks.BackBufferWidth, yHeight));
        }

        public void DrawSceneToTexture(GraphicsDevice graphicsDevice)
        {
            player1Details.DrawSceneToTexture(graphicsDevice);
            player2Details.DrawSceneToTexture(graphicsDevice);
        }

        public void reset(Grid gridIn)
        {
            grid = gridIn;

            player1 = null;
            player2 = null;

            completed = false;
            back = false;

            int offset = 50;
            player1Details.Reset(-playerDetailsBackground.Width, offset);
            player2Details.Reset(CuBlocks.BackBufferWidth, CuBlocks.BackBufferWidth - playerDetailsBackground.Width - offset);

            timePast = new TimeSpan(0, 0, 0);

            player1Selected = false;
            player2Selected = false;
        }

        /// <summary>
        /// Sets player 1 from outside. player1Selected stays false, so Update attaches the player
        /// only after the panel has reached its place; until then the panel shows Loading...
        /// </summary>
        public void addPlayer(Player playerIn)
        {
            player1 = playerIn;
            player1Details.setText("Loading...");
        }

        public bool isCompleted()
        {
            return completed;
        }

        public bool isBack()
        {
            return back;
        }

        public Player getPlayer1()
        {
            return player1;
        }

        public Player getPlayer2()
        {
            return player2;
        }

        public void Update(GameTime gameTime, CuBlocks ownerIn)
        {
            // Quits to the title if a chosen player's profile has signed out.
            if ((player1 != null && Gamer.SignedInGamers[player1.getIndex()] == null) ||
                (player2 != null && Gamer.SignedInGamers[player2.getIndex()] == null))
                root.quitToTitle();

            if (player1 != null && !player1Selected && player1Details.reachedLoc())
            {
                player1Details.addPlayer(player1);
                player1Selected = true;
            }

            if (player1Details.isOkToExit() && player2Details.isOkToExit())
                back = true;

            // Checks pads One to Four. The first pad with A held is handled and the loop stops, so
            // at most one slot changes per frame. A pad that keeps holding A cannot also take slot
            // 2, because of the index check. B does not stop the loop.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).Buttons.A == ButtonState.Pressed)
                {
                    // A pad with no signed-in profile opens the sign-in guide for one pane instead
                    // of joining.
                    if (Gamer.SignedInGamers[index] == null && !Guide.IsVisible)
                        Guide.ShowSignIn(1, false);
                    else if (!Guide.IsVisible && player1 == null && !player1Selected)
                    {
                        player1 = new Player(index, Gamer.SignedInGamers[index], content, new Vector2(20, 20), commitedFont, normalFont, true, ownerIn);
                        player1Details.addPlayer(player1);
                        player1Selected = true;
                    }
                    else if (!Guide.IsVisible && player2 == null && player1Selected && !player2Selected && !player1.stillLoading() && index != player1.getIndex())
                    {
                        player2 = new Player(index, Gamer.SignedInGamers[index], content, new Vector2(BackBufferWidth / 2 + 180, 50), commitedFont, normalFont, false, ownerIn);
                        player2Details.addPlayer(player2);
                        player2Selected = true;
                    }
                    break;
                }
                else if (GamePad.GetState(index).Buttons.B == ButtonState.Pressed)
                {
                    player1 = null;
                    player1Details.removePlayer();
                    player1Selected = false;

                    player2 = null;
                    player2Details.removePlayer();
                    player2Selected = false;

                    exitVs();
                }
            }

            // Once both panels are complete, time builds up; completed is set on the first frame
            // after timePast passes two seconds.
            if (player1Details.isCompleted() && player2Details.isCompleted())
            {
                if (timePast <= timeToWait)
                    timePast += gameTime.ElapsedGameTime;
                else
                {
                    completed = true;
                }
            }

            // When the last chosen cell is idle, the grid's gems are removed and a new random cell
            // is rotated, so the background keeps moving.
            if(grid.isIdle(pointToMove))
            {
                grid.removeGems();
                pointToMove = new Point(rand.Next(CuBlocks.BackBufferWidth / 55), rand.Next(CuBlocks.BackBufferHeight / 55));

                grid.rotate(true, pointToMove);
            }

            player1Details.Update(gameTime);
            player2Details.Update(gameTime);
            grid.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The title is centred at the top, and "Vs" is centred on the screen between the
            // panels.
            Vector2 dim = commitedFont.MeasureString("Welcome to Block Brawl!");
            spriteBatch.DrawString(commitedFont, "Welcome to Block Brawl!", new Vector2(BackBufferWidth / 2 - dim.X / 2, 10), Color.White, 0, new Vector2(0), 1f, SpriteEffects.None, 0.40f);
            dim = commitedFont.MeasureString("Vs");
            spriteBatch.DrawString(commitedFont, "Vs", new Vector2(CuBlocks.BackBufferWidth / 2 - dim.X / 2, CuBlocks.BackBufferHeight / 2 - dim.Y / 2), Color.White, 0, new Vector2(0), 1f, SpriteEffects.None, 0.40f);

            player1Details.Draw(spriteBatch);
            player2Details.Draw(spriteBatch);

            grid.Draw(spriteBatch);
        }
    }
}
