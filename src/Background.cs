/*
 * Draws a full-screen background taken from a numbered set of content textures, and loads each new
 * image on a separate thread. The constructor loads a random image and moves the index on to the
 * following one. nextBackground and loadRandomBackground each start a thread that fills nextImage
 * and sets backgroundLoaded. Update then swaps the new image in: at once after
 * loadRandomBackground, or after fading the current image's tint one alpha step per call after
 * nextBackground.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO.IsolatedStorage;
using System.Threading;

namespace PuzzleFighter
{
    class Background
    {
        // image being drawn in the screen
        Texture2D currentImage, nextImage;
        /// <summary>
        /// Images are named by their index under Backgrounds, from 0 to totalBackgrounds - 1.
        /// </summary>
        int totalBackgrounds;
        /// <summary>
        /// Index of the next image to load, not of the image on screen.
        /// </summary>
        int currentBackgroundNo;

        /// <summary>
        /// Tint for currentImage; its alpha is lowered during a fade.
        /// </summary>
        Color backgroundColor;

        Random rand;

        ContentManager Content;
        Thread loadBackgroundThread;
        /// <summary>
        /// Written by the load thread and read by Update.
        /// </summary>
        bool backgroundLoaded;

        /// <summary>
        /// Set by loadRandomBackground so that Update swaps the image without a fade.
        /// </summary>
        bool randomBackground = false;
        public Background(ContentManager ContentIn)
        {
            this.Content = ContentIn;
            this.totalBackgrounds = 8;
            this.rand = new Random();

            this.currentBackgroundNo = this.rand.Next(this.totalBackgrounds);
            this.currentImage = this.Content.Load<Texture2D>("Backgrounds\\" + this.currentBackgroundNo);
            // Example: if 7 is picked it is loaded, and the index wraps to 0 for the next load.
            this.currentBackgroundNo++;
            if (this.currentBackgroundNo == this.totalBackgrounds)
            {
                this.currentBackgroundNo = 0;
            }
            this.nextImage = null;
            this.backgroundColor = Color.White;

            
            this.backgroundLoaded = false;
        }
        public void loadRandomBackground() {
            this.backgroundColor = Color.White;
            // Picks among the first four images only.
            this.currentBackgroundNo = this.rand.Next(4);
            this.backgroundLoaded = false;
            this.randomBackground = true;
            this.loadBackgroundThread = new Thread(new ThreadStart(this.loadBackground));
            this.loadBackgroundThread.Start();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.currentImage, new Rectangle(0, 0, CuBlocks.BackBufferWidth, CuBlocks.BackBufferHeight), null, this.backgroundColor,
                0, new Vector2(0), SpriteEffects.None, .99f);

            if (this.nextImage != null)
            {
                spriteBatch.Draw(this.nextImage, new Rectangle(0, 0, CuBlocks.BackBufferWidth, CuBlocks.BackBufferHeight), null, Color.White,
                    0, new Vector2(0), SpriteEffects.None, 1);
                
            }
        }

        public void nextBackground() {
            this.backgroundLoaded = false;
            this.loadBackgroundThread = new Thread(new ThreadStart(this.loadBackground));
            this.loadBackgroundThread.Start();
        }
        private void loadBackground()
        {
            // Runs on the load thread and advances the index with the same wrap as the
            // constructor.
            this.nextImage = this.Content.Load<Texture2D>("Backgrounds\\" + this.currentBackgroundNo);
            this.backgroundLoaded = true;
            this.currentBackgroundNo++;
            if (this.currentBackgroundNo == this.totalBackgrounds)
            {
                this.currentBackgroundNo = 0;
            }
        }

        public void Update()
        {

            if (this.backgroundLoaded && this.randomBackground)
            {
                this.currentImage = this.nextImage;
                this.nextImage = null;
                this.randomBackground = false;
            }

            else if (this.backgroundLoaded && this.nextImage != null && !this.randomBackground)
            {
                
                    // One step per Update call, so a fade from 255 to 0 takes 255 calls before the
                    // new image takes over and the alpha is restored.
                    this.backgroundColor.A -= 1;

                    if (this.backgroundColor.A == 0)
                    {
                        this.backgroundColor.A = 255;

                        this.currentImage = this.nextImage;
                        this.nextImage = null;
                    }
                
            }
        }
    }
}
