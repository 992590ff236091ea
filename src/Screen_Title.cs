/*
 * Runs the title screen: a title bar that slides open into a two-level menu, with an animated
 * block grid behind it. Any signed-in pad pressing A or Start opens the menu and becomes
 * storedIndex, the only pad read for navigation afterwards. Presses are found by comparing each
 * frame's state with prev. Picking an entry records a string in NextAction and, for the two game
 * modes, builds a Player; the title then slides up and isCompleted turns true. The caller reads
 * nextAction, getPlayer and getIndex, and calls resetPlayer to slide the title back.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PuzzleFighter
{
    
    class Screen_Title
    {    
        /// <summary>
        /// selection indexes the array Menu currently points at; titleOffset is the vertical shift
        /// of the whole title, 0 at rest and negative while sliding up.
        /// </summary>
        int selection = 0, titleOffset;
        string[] mainMenu = new string[]{"(1P) CuBlocks", "(2P) Block Brawl", "High Scores", "How to Play", "Extras", "Exit"};
        string[] subMenu = new string[]{"Screen Size", "Screensaver", "Gallery", "Recommend to Friends", "Credits", "Back"};
        /// <summary>
        /// openMenu is the bar's target state, and showMenu becomes true only once the bar is fully
        /// open. buttonPressed blocks new input from the moment an action starts until the title
        /// has returned.
        /// </summary>
        bool openMenu = false, showMenu = false, buttonPressed, isComplete;
        SpriteFont commitedFont, normalFont;
        Player player1;
        ContentManager content;
        Grid grid;
        Texture2D TitleBar;
        Rectangle menuOpen, menuClosed, currentPos;
        Point pointToMove;
        Random rand;
        bool showTitle;
        GamePadState prev;
        PlayerIndex storedIndex;
        string NextAction, title, subTitle;
        string cursorLeft = "> ", cursorRight = " <";
        ButtonsDisplay buttons;
        OnlineHighScores onlineHighScores;
        CuBlocks root;
        /// <summary>
        /// Points at either mainMenu or subMenu; Update compares references to decide which switch
        /// handles a press.
        /// </summary>
        String[] Menu;
        String recommend = "Hi, I've just been playing CuBlocks, a great little puzzle game, and at only 80MS points ($1), a bargain!\n\nFind it on the marketplace at:\n\nGames Marketplace > Games & Demos > Indie Games > Puzzle & Trivia > CuBlocks\n\nYou should give it a look!";
        TimeSpan timeToWait, timePast;
        
        public Screen_Title(ContentManager contentIn, SpriteFont commitedFontIn, SpriteFont normalFontIn, OnlineHighScores onlineHighScoresIn, CuBlocks rootIn)
        {
            Menu = mainMenu;
            root = rootIn;
            onlineHighScores = onlineHighScoresIn;
            timeToWait = new TimeSpan(0, 0, 1);
            timePast = new TimeSpan(0, 0, 0);
            content = contentIn;
            commitedFont = commitedFontIn;
            normalFont = normalFontIn;
            grid = new Grid(contentIn, new Vector2(0), (CuBlocks.BackBufferWidth / 55) + 1);
            TitleBar = contentIn.Load<Texture2D>("Backgrounds\\TitleBar");
            rand = new Random();
            // Random cell for the grid animation, within BackBufferWidth / 55 columns and
            // BackBufferHeight / 55 rows.
            pointToMove = new Point(rand.Next(CuBlocks.BackBufferWidth / 55), rand.Next(CuBlocks.BackBufferHeight / 55));
            showTitle = true;
            prev = new GamePadState();
            NextAction = "";
            titleOffset = 0;
            buttonPressed = false;
            isComplete = false;
            title = "CuBlocks";
            subTitle = "Press Start";
            menuClosed = new Rectangle(0, (CuBlocks.BackBufferHeight / 2) - (TitleBar.Height / 2), CuBlocks.BackBufferWidth, TitleBar.Height);
            // When open, the bar extends 80 pixels above and 80 below its closed rectangle.
            menuOpen = new Rectangle(0, menuClosed.Y - 80, CuBlocks.BackBufferWidth, menuClosed.Height + 160);
            currentPos = menuClosed;
            storedIndex = PlayerIndex.One;
            buttons = new ButtonsDisplay(content, "Select", "Close", normalFont);
        }

        public PlayerIndex getIndex()
        {
            return storedIndex;
        }

        public void resetPlayer()
        {
            player1 = null;
            NextAction = "";
            isComplete = false;
            timePast = new TimeSpan(0, 0, 0);
            subTitle = "Press Start";
        }

        public Grid getGrid()
        {
            return grid;
        }

        public string nextAction()
        {
            return NextAction;
        }        
        
        public Player getPlayer()
        {
            return player1;
        }

        private void startSinglePlayer(PlayerIndex index, CuBlocks ownerIn)
        {
            // Without a signed-in gamer on this pad only the sign-in guide opens and NextAction
            // stays empty; the menu has already been closed by Update, so the player has to open
            // it again.
            if (Gamer.SignedInGamers[index] == null && !Guide.IsVisible)
            {
                Guide.ShowSignIn(1, false);
            }
            else if (!Guide.IsVisible && player1 == null)
            {
                subTitle = "Loading...";
                // The player1 == null guard means a repeat call cannot build a second Player;
                // Update waits for stillLoading to clear before sliding the title away.
                player1 = new Player(index, Gamer.SignedInGamers[index], content, new Vector2(0), commitedFont, normalFont, true, 10, ownerIn);
                NextAction = "SinglePlayer";
                buttonPressed = true;
            }
        }

        private void startMultiPlayer(PlayerIndex index, CuBlocks ownerIn)
        {
            if (Gamer.SignedInGamers[index] == null && !Guide.IsVisible)
            {
                Guide.ShowSignIn(1, false);
            }
            else if (!Guide.IsVisible && player1 == null)
            {
                subTitle = "Loading...";
                player1 = new Player(index, Gamer.SignedInGamers[index], content, new Vector2(20, 50), commitedFont, normalFont, true, ownerIn);
                NextAction = "MultiPlayer";
                buttonPressed = true;
            }
        }

        private void startScreenSaver(PlayerIndex index)
        {
            NextAction = "ScreenSaver";
            buttonPressed = true;
        }

        private void startGallery(PlayerIndex index)
        {
            NextAction = "Gallery";
            buttonPressed = true;
        }

        private void startHighScores(PlayerIndex index)
        {
            NextAction = "HighScores";
            buttonPressed = true;
        }

        private void startCredits(PlayerIndex index)
        {
            NextAction = "Credits";
            buttonPressed = true;
        }

        private void startHowToPlay(PlayerIndex index)
        {
            NextAction = "HowToPlay";
            buttonPressed = true;
        }

        public void Update(GameTime gameTime, CuBlocks ownerIn)
        {
            grid.Update(gameTime);

            // The bar opens 20 pixels up and 40 taller per update, so reaching menuOpen takes 80 /
            // 20 = 4 updates; showMenu turns on one update later, and closing runs the same steps
            // in reverse.
            if (openMenu && currentPos.Y > menuOpen.Y)
            {
                currentPos.Y -= 20;
                currentPos.Height += 40;
            }
            else if (openMenu && !showMenu)
            {
                showMenu = true;
                buttons.resetText();
            }
            else if(!openMenu && currentPos.Y < menuClosed.Y)
            {
                currentPos.Y += 20;
                currentPos.Height -= 40;
            }

            //Select a player and open the menu.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if ((GamePad.GetState(index).Buttons.A == ButtonState.Pressed || 
                    GamePad.GetState(index).Buttons.Start == ButtonState.Pressed) 
                    && !buttonPressed && !openMenu)
                {
                    if (Gamer.SignedInGamers[index] == null && !Guide.IsVisible)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                    else
                    {
                        if (!openMenu)
                        {
                            openMenu = true;
                            storedIndex = index;
                            // Storing the current state makes the A that opened the menu count as
                            // already held, so it cannot also select an entry.
                            prev = GamePad.GetState(index);
                        }
                    }
                }
            }

            if (showMenu)
            {
                // Only the pad that opened the menu can trigger the unlock prompt.
                buttons.Update(storedIndex, gameTime);
            }

            // Each branch needs the button down now and up in prev, so holding a button acts once;
            // the else-if chain handles at most one input per update.
            if (GamePad.GetState(storedIndex).Buttons.A == ButtonState.Pressed && prev.Buttons.A == ButtonState.Released && !buttonPressed && showMenu)
            {
                if (Menu == mainMenu)
                {
                    switch (selection)
                    {
                        case 0: //Single Player
                            openMenu = false;
                            showMenu = false;
                            startSinglePlayer(storedIndex, ownerIn);
                            break;
                        case 1: //Multiple Player
                            openMenu = false;
                            showMenu = false;
                            startMultiPlayer(storedIndex, ownerIn);
                            break;
                        case 2://High Scores
                            openMenu = false;
                            showMenu = false;
                            startHighScores(storedIndex);
                            break;
                        case 3://How to play
                            openMenu = false;
                            showMenu = false;
                            startHowToPlay(storedIndex);
                            break;
                        case 4://Extras
                            // Extras keeps the bar open and swaps in the second menu with the
                            // cursor on its first entry.
                            Menu = subMenu;
                            selection = 0;
                            break;
                        case 5://Exit
                            root.Exit();
                            break;
                    }
                }
                else if (Menu == subMenu)
                {
                    switch (selection)
                    {
                        case 0://Screen size
                            // Changing screen size leaves the menu open on the same entry.
                            root.changeScreenSize();
                            break;
                        case 1://Screensaver
                            {
                                // Entries that leave the title also reset Menu and selection, so
                                // the next opening starts on the main menu.
                                openMenu = false;
                                showMenu = false;
                                Menu = mainMenu;
                                selection = 0;
                                startScreenSaver(storedIndex);
                                break;
                            }
                        case 2://Gallery
                            openMenu = false;
                            showMenu = false;
                            Menu = mainMenu;
                            selection = 0;
                            startGallery(storedIndex);
                            break;
                        case 3://Recommend to friends
                            {
                                // The gamer on storedIndex may have signed out since the menu
                                // opened; then the Live warning is shown.
                                if (Gamer.SignedInGamers[storedIndex] != null && Gamer.SignedInGamers[storedIndex].IsSignedInToLive)
                                {
                                    Guide.ShowComposeMessage(storedIndex, recommend, null);
                                }
                                else
                                {
                                    List<string> buttons = new List<string>();
                                    buttons.Add("OK");
                                    Guide.BeginShowMessageBox("Live Profile Required", "A Live enabled profile is required to use this feature.", buttons, 0, MessageBoxIcon.Warning, null, null);
                                }

                                break;
                            }
                        case 4://Credits
                            openMenu = false;
                            showMenu = false;
                            Menu = mainMenu;
                            selection = 0;
                            startCredits(storedIndex);
                            break;
                        case 5://Back
                            Menu = mainMenu;
                            selection = 0;
                            break;
                    }
                }
            }
            else if (GamePad.GetState(storedIndex).Buttons.B == ButtonState.Pressed && prev.Buttons.B == ButtonState.Released && !buttonPressed && showMenu)
            {
                // B steps back from the submenu, or closes the bar from the main menu.
                if (Menu == subMenu)
                {
                    Menu = mainMenu;
                    selection = 0;
                }
                else
                {
                    openMenu = false;
                    showMenu = false;
                }
            }
            else if ((GamePad.GetState(storedIndex).DPad.Down == ButtonState.Pressed && prev.DPad.Down == ButtonState.Released ||
                    (GamePad.GetState(storedIndex).ThumbSticks.Left.Y < -0.5 && prev.ThumbSticks.Left.Y >= -0.5)) && showMenu)
            {
                // Down moves on a D-pad press or when the left stick crosses below -0.5; past the
                // last entry it wraps, e.g. 5 + 1 = 6 >= 6 gives 0.
                selection++;
                if (selection >= Menu.Length)
                    selection = 0;
            }
            else if ((GamePad.GetState(storedIndex).DPad.Up == ButtonState.Pressed && prev.DPad.Up == ButtonState.Released ||
                    (GamePad.GetState(storedIndex).ThumbSticks.Left.Y > 0.5 && prev.ThumbSticks.Left.Y <= 0.5)) && showMenu)
            {
                // Up mirrors Down, wrapping from 0 to Menu.Length - 1.
                selection--;
                if (selection < 0)
                    selection = Menu.Length - 1;
            }

            // prev is refreshed after all checks so the next update can detect fresh presses.
            prev = GamePad.GetState(storedIndex);
            
            // When the grid reports it is idle at the last point, its gems are removed and a new
            // random cell is rotated, which keeps the background moving.
            if (grid.isIdle(pointToMove))
            {
                grid.removeGems();
                pointToMove = new Point(rand.Next(CuBlocks.BackBufferWidth / 55), rand.Next(CuBlocks.BackBufferHeight / 55));
                grid.rotate(true, pointToMove);
            }

            if (buttonPressed)
            {
                // Game modes slide the title away only after their Player has finished loading;
                // the other actions slide it at once.
                if (NextAction == "SinglePlayer" && player1 != null && !player1.stillLoading())
                    hideTitle();
                else if (NextAction == "MultiPlayer" && player1 != null && !player1.stillLoading())
                    hideTitle();
                else if (NextAction == "ScreenSaver" || NextAction == "Gallery" || NextAction == "Credits" || NextAction == "HighScores" || NextAction == "HowToPlay")
                    hideTitle();
                else if (titleOffset != 0)
                {
                    // After resetPlayer clears NextAction, the title slides back down 40 pixels
                    // per update, clamped at 0.
                    titleOffset = (int)MathHelper.Clamp(titleOffset + 40, -CuBlocks.BackBufferHeight, 0);
                }
                else if (titleOffset == 0 && player1 == null)
                {
                    // Once the title is back and no player is held, input is accepted again.
                    buttonPressed = false;
                }
            }

            // Keeps selection inside whichever array Menu now holds.
            if (selection >= Menu.Length)
                selection = 0;
        }

        private void hideTitle()
        {
            // Each call raises the title 40 pixels; with a 720-pixel back buffer, 18 calls reach
            // -720, which is not yet below it, and the 19th gives -760 and sets isComplete.
            titleOffset -= 40;
            if (titleOffset < -CuBlocks.BackBufferHeight)
            {
                isComplete = true;
            }
        }

        public bool isCompleted()
        {
            return isComplete;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (showTitle)
            {
                //Box
                spriteBatch.Draw(TitleBar, new Rectangle(currentPos.X, currentPos.Y + titleOffset, currentPos.Width, currentPos.Height), null, new Color(0, 0, 0, 150), 0f, new Vector2(0), SpriteEffects.None, 0.41f);
                //Title
                int width = (int)commitedFont.MeasureString(title).X;
                // The title text is centred horizontally at the top of the bar and moves with
                // titleOffset.
                spriteBatch.DrawString(commitedFont, title, new Vector2((CuBlocks.BackBufferWidth / 2) - (width / 2), currentPos.Y + titleOffset), Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.40f);

                //Sub title
                width = (int)normalFont.MeasureString(subTitle).X;
                // The prompt sits at a fixed y of 390 and is hidden while the bar is opening or
                // open.
                if (!openMenu)
                    spriteBatch.DrawString(normalFont, subTitle, new Vector2((CuBlocks.BackBufferWidth / 2) - (width / 2), 390 + titleOffset), Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.40f);

                if (showMenu)
                {
                    // The hint row sits just above the bar's bottom edge; the unlock prompt
                    // appears only in trial mode.
                    buttons.Draw(spriteBatch, currentPos.Bottom, Guide.IsTrialMode);

                    //Menu
                    int menuYOffset = 300;
                    // Entries are centred, start at y 300 and are 37 pixels apart; they ignore
                    // titleOffset because showMenu is false whenever the title slides.
                    for (int i = 0; i < Menu.Length; i++)
                    {
                        Color color = Color.White;
                        width = (int)normalFont.MeasureString(Menu[i]).X;
                        width = (CuBlocks.BackBufferWidth / 2) - (width / 2);

                        if (selection == i)
                        {
                            color = Color.Yellow;
                            // The selected entry is yellow, with the cursor strings placed
                            // directly against its left and right ends.
                            spriteBatch.DrawString(normalFont, cursorLeft, new Vector2(width - normalFont.MeasureString(cursorLeft).X, menuYOffset), color, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.40f);
                            spriteBatch.DrawString(normalFont, cursorRight, new Vector2(width + normalFont.MeasureString(Menu[i]).X, menuYOffset), color, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.40f);
                        }

                        spriteBatch.DrawString(normalFont, Menu[i], new Vector2(width, menuYOffset), color, 0f, new Vector2(0), 1f, SpriteEffects.None, 0.40f);
                        menuYOffset += 37;
                    }
                }
            }

            // The grid is drawn whether or not the title is shown.
            grid.Draw(spriteBatch);
        }
    }
}
