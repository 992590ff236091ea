using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Threading;

namespace PuzzleFighter
{
    /// <summary>
    /// Defines 1 of the 2 players in this game 
    /// </summary>
    class Player
    {
        #region Stance Enumeration

        public enum Stance { Open, Attacking, Draw }

        #endregion

        #region Initializers
        
        const int DEFAULT_LIFE = 100;

        // the owner score accumulating over sessions
        public int thisSessionScore;

        PlayerIndex playerIndex;
        Grid grid;
        int life;
        bool committed;
        GamePadState prev;
        Vector2 gridPos;
        SpriteFont commitedFont, normalFont; 
        SoundEffect thud;
        ContentManager content;
        healthBar health;
        SignedInGamer gamer;
        GamerProfile profile;
        Avatar avatar;
        Stance currentStance, nextStance, prevNextStance;
        Thread loadAvatarThread;
        bool player1, left, AvatarLoaded, profileLoaded, profileRequested, vibrate;
        CuBlocks Owner;
        StorageDevice device;

        #endregion

        #region Constructing

        /// <summary>
        /// default constructor
        /// </summary>
        public Player(PlayerIndex playerIn, SignedInGamer gamerIn, ContentManager contentIn,
            Vector2 posIn,SpriteFont sfIn, SpriteFont normalIn, bool leftSide, CuBlocks ownerIn)
        {
            //Sets the pointer of owner
            Owner = ownerIn;

            //Indicate whether the it's drawn on left side or right side
            left = leftSide;
            // player1 mirrors the side; Reset passes it to the avatar.
            player1 = leftSide;

            // set the initial score for this game session to zero
            thisSessionScore = 0;
            
            //Sets the Storage device to null
            device = null;

            //Record the gamer
            gamer = gamerIn;

            //Set the gamreProfiel to null
            profile = null;

            // load up the font
            commitedFont = sfIn;
            normalFont = normalIn;

            // set the content manager
            content = contentIn;

            // calculate where the grid will be and build it
            gridPos = new Vector2(posIn.X, posIn.Y + 100);
            playerIndex = playerIn;
            grid = new Grid(content, gridPos, leftSide);

            // set the initial life, and committed ness
            life = DEFAULT_LIFE;
            committed = false;

            // load the sound for committing
            thud = content.Load<SoundEffect>("Sounds\\thud");

            // build the healths bar
            health = new healthBar(DEFAULT_LIFE, content, posIn, leftSide, getName());

            // save the initial state of the gamepad
            prev = GamePad.GetState(playerIndex);

            // Load the avatars
            AvatarLoaded = false;
            profileLoaded = false;
            // The avatar thread spins until the profile callback sets profileLoaded, so the avatar
            // is never built before the gamer profile arrives.
            loadAvatarThread = new Thread(new ThreadStart(loadAvatar));
            loadAvatarThread.Start();

            // reset the stances
            currentStance = Stance.Open;
            nextStance = Stance.Open;
            // Starting at Open, the stance of the red cursor the grid starts with, makes the first
            // setNextStance call recolour the cursor whenever its stance is not Open.
            prevNextStance = Stance.Open;

            // load up thegamer profile
            loadProfile();

            vibrate = false;
        }

        public Player(PlayerIndex playerIn, SignedInGamer gamerIn, ContentManager contentIn, 
            Vector2 posIn,SpriteFont sfIn, SpriteFont normalIn, bool leftSide, int gridSize, CuBlocks ownerIn)
        {
            //Sets the pointer of owner
            Owner = ownerIn;

            //Indicate whether the it's drawn on left side or right side
            left = leftSide;
            player1 = leftSide;

            //Sets the Storage device to null
            device = null;

            //Record the gamer
            gamer = gamerIn;

            //Set the gamreProfiel to null
            profile = null;

            // load up the font
            commitedFont = sfIn;
            normalFont = normalIn;

            // set the content manager
            content = contentIn;

            // calculate where the grid will be and build it
            gridPos = new Vector2(posIn.X, posIn.Y);
            playerIndex = playerIn;
            grid = new Grid(content, gridPos, leftSide, gridSize);

            // set the initial life, and committed ness
            life = DEFAULT_LIFE;
            committed = false;

            // load the sound for committing
            thud = content.Load<SoundEffect>("Sounds\\thud");

            // build the healths bar
            health = new healthBar(DEFAULT_LIFE, content, posIn, leftSide, getName());

            // save the initial state of the gamepad
            prev = GamePad.GetState(playerIndex);

            // Load the avatars
            AvatarLoaded = false;
            profileLoaded = false;
            loadAvatarThread = new Thread(new ThreadStart(loadAvatar));
            loadAvatarThread.Start();

            // reset the stances
            currentStance = Stance.Open;
            // prevNextStance is not set here, so it keeps the enum default Open and the first Open
            // result does not recolour the cursor.
            nextStance = Stance.Open;

            // load up thegamer profile
            loadProfile();

            vibrate = false;
        }

        #endregion Initializers

        #region Save/loadHighScore

        public void saveScores()
        {
            // the storage device is asked for through the guide once per player
            if (device == null)
                device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(playerIndex, null, null));

            Player_Score playerScore = loadScores(device);
            if (playerScore == null)
                playerScore = new Player_Score();

            // count this match as a win or a loss
            if (isAlive())
                playerScore.totalWins++;
            else
                playerScore.totalLosses++;

            playerScore.SaveScores(device);
        }

        // return if the player is alive
        public bool isAlive()
        {
            // Zero life counts as dead, matching isAttacked.
            if (life > 0)
                return true;

            return false;
        }

        // load up the score data if possible
        Player_Score loadScores(StorageDevice device)
        {
            // open a new container
            StorageContainer container = device.OpenContainer("Puzzle");
            string filePath = Path.Combine(container.Path, "playerScores.sav");

            // Returns null when no save exists; callers must handle a missing score.
            if (!File.Exists(filePath))
            {
                // the file wasn't found
                container.Dispose();
                return null;
            }

            // the file was found, read the current highscore data from it
            FileStream file = File.Open(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Player_Score));
                Player_Score playerScore = (Player_Score)serializer.Deserialize(file);
                return playerScore;
            }
            finally
            {
                // The file and the container are closed also when deserialisation throws.
                file.Close();
                container.Dispose();
            }
        }

        #endregion  Save/loadHighScore

        #region simple get and set

        // load avatar
        public void loadAvatar()
        {
            // The flag is written by the profile callback on another thread; the loop polls it
            // with Sleep(0) instead of waiting on an event.
            while(profileLoaded == false)
            {
                // asks for the profile once the Guide no longer keeps it from being asked for
                loadProfile();
                // yield to other thread
                Thread.Sleep(0);
            }

            // Runs on the background thread; callers must check stillLoading() before touching the
            // avatar, because getAvatar, attacking, isAttacked and Reset dereference it.
            avatar = new Avatar(this, gamer.Avatar, left, content, Owner);
            AvatarLoaded = true;
        }

        // return the grid owned by the player
        public Grid getGrid()
        {
            return grid;
        }

        // set the grid size and construction direction
        public void setGridSize(int sizeIn, bool leftSide)
        {
            // Replaces the grid, so its score and contents start over.
            grid = new Grid(content, gridPos, leftSide, sizeIn);
        }

        // get the gamer's profile
        public GamerProfile getProfile()
        {
            return profile;
        }

        #endregion simple get and set

        #region Check and Set Stance 

        /// <summary>
        /// Check the stance
        /// </summary>
        public void setStance()
        {
            //The current stance after checking is the next stance
            currentStance = nextStance;

            //Reset the stance to open
            nextStance = Stance.Open;
        }

        /// <summary>
        /// get the stance when attacking is valid
        /// </summary>
        /// <returns></returns>
        public Stance getStance()
        {
            return currentStance;
        }

        /// <summary>
        /// set the stance
        /// </summary>
        public void setNextStance(int otherScore)
        {
            //Only defend
            if (getScore() == otherScore)
            {
                // The cursor is recoloured only when the stance changes, not every frame.
                if (prevNextStance != Stance.Draw)
                    grid.setCursor(Color.Yellow, 0.0f);
                nextStance = Stance.Draw;
            }

            //Defend and attack
            else if (getScore() < otherScore)
            {
                if (prevNextStance != Stance.Open)
                    grid.setCursor(Color.Red, 0.0f);
                nextStance = Stance.Open;
            }
            else if (getScore() > otherScore)
            {
                if (prevNextStance != Stance.Attacking)
                    grid.setCursor(Color.LightGreen, 0.0f);
                nextStance = Stance.Attacking;
            }

            // Remembered so the next call can tell whether the stance changed.
            prevNextStance = nextStance;
        }

        /// <summary>
        /// return the NEXT stance
        /// </summary>
        /// <returns></returns>
        public Stance getNextStance()
        {
            return nextStance;
        }

        #endregion Stance hangling

        #region Load profile

        // return the player index
        public PlayerIndex getIndex()
        {
            return playerIndex;
        }

        // load this gamers profile if possible
        void loadProfile()
        {
            if (profile == null && !profileRequested && !Guide.IsVisible)
            {
                // The profile is asked for once. While the Guide is visible the request waits,
                // and the avatar thread calls this again until it is made.
                profileRequested = true;
                gamer.BeginGetProfile(new AsyncCallback(updateProfile), gamer);
            }
        }

        // callback to update the gamer profiler once it's ready
        void updateProfile(IAsyncResult result)
        {
            // Runs on the async callback thread; it sets profile before profileLoaded so a reader
            // that sees the flag also sees the profile.
            profile = (result.AsyncState as SignedInGamer).EndGetProfile(result);
            profileLoaded = true;
        }

        // return if this player is still in the middle of loading stuff
        public bool stillLoading()
        {
            // Loading is finished only when both the profile callback and the avatar thread have
            // completed.
            if (profileLoaded && AvatarLoaded)
                return false;

            return true;
        }

        #endregion Load profile

        #region reset

        /// <summary>
        /// Stances are reset to Open while prevNextStance keeps its value, so the cursor colour is
        /// not refreshed if the next stance matches the last one.
        /// </summary>
        public void Reset(CuBlocks ownerIn)
        {
            life = DEFAULT_LIFE;
            committed = false;
            currentStance = Stance.Open;
            nextStance = Stance.Open;
            // The avatar must already be loaded.
            avatar.Reset(player1, ownerIn);
            vibrate = false;

            // build the lists of gems
            grid.Reset();
        }

        #endregion reset

        #region Get score

        // return the current score
        public int getScore()
        {
            return grid.getScore();
        }

        // return the grid position
        public Vector2 getGridPos()
        {
            return gridPos;
        }

        #endregion Get score

        #region Committing

        // commit to this score
        public void commit()
        {
            // Vibration continues until stopVibration or the next Update after the commit is
            // cleared.
            GamePad.SetVibration(playerIndex, 0.3f, 0.3f);
            vibrate = true;

            committed = true;

            thud.Play();
        }

        #endregion Committing

        #region Update

        public bool Update(GameTime gameTime, bool gameOver)
        {
            bool rotated = grid.Update(playerIndex, gameTime, committed, gameOver);

            // turn off vib if no longer commited
            if (committed == false && vibrate == true)
            {
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                vibrate = false;
            }

            // save the state of the gamepad
            prev = GamePad.GetState(playerIndex);

             return rotated;
        }

        #endregion Update

        #region Attack / Hit

        // return the avatar from this player
        public Avatar getAvatar()
        {
            return avatar;
        }

        // return the power of the avatar
        public int attacking()
        {
            return avatar.Attack();
        }

        // called when the player is attacked
        public bool isAttacked(int power)
        {
            // call the avatar's get hit method
            avatar.getHit();

            // Life can go below zero; nothing clamps it.
            life -= power;

            if (life <= 0)
                return true;
            else
                return false;
        }

        public int getLife()
        {
            return life;
        }

        #endregion Attack / Hit

        #region Manipulators

        // return if the player is committed
        public bool isCommitted()
        {
            return committed;
        }

        // remove the gems from the grid
        public void removeGems()
        {
            grid.removeGems();
            committed = false;
        }

        // return the name of the gamer
        public string getName()
        {
            return gamer.Gamertag;
        }

        #endregion Manipulations

        #region Drawing

        /// <summary>
        /// Draws all necessary content about the player (in God Mode)  realated to this player
        /// </summary>
        /// <param name="spriteBatch"> the spriteBatch to draw </param>
        /// <param name="targetUp"> if the oppenent has pushed the target up </param>
        public void Draw(SpriteBatch spriteBatch, bool targetUp)
        {
            if (targetUp == true && committed == true)
            {
                // draw 'target up'
                spriteBatch.DrawString(commitedFont, "TARGET UP",
                    gridPos + new Vector2(370, 220), Color.Red, .5f, new Vector2(0, 0),
                    1.0f, SpriteEffects.None, 0.4f);
            }

            if (committed == true)
            {
                // draw 'committed'
                spriteBatch.DrawString(commitedFont, "COMMITTED",
                    gridPos + new Vector2(310, 380), Color.White, -.5f, new Vector2(0, 0),
                    1.0f, SpriteEffects.None, 0.4f);
            }

            // draw the grid
            grid.Draw(spriteBatch);
        }

        #endregion Drawing

        /// <summary>
        /// Stop the Vibration of a certain player
        /// </summary>
        public void stopVibration()
        {
            if (vibrate)
            {
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                vibrate = false;
            }
        }

        /// <summary>
        /// Draws all World matter
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (committed == true)
            {
                // draw 'committed'
                spriteBatch.DrawString(commitedFont, "COMMITTED",
                    gridPos + new Vector2(50, 250), Color.White, -.5f, new Vector2(0, 0),
                    1.0f, SpriteEffects.None, 0.4f);
            }

            // draw the healths bar
            health.Draw(spriteBatch, life, profile.GamerPicture);

            // draw the grid
            grid.Draw(spriteBatch);
        }
    }
}
