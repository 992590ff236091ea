/*
 * Shows the pre-fight banner. "GET READY" slides in from the right edge to the screen centre,
 * holds while its voice clip plays, then slides off to the left, and "FIGHT" follows with a short
 * red and white flicker. Update steps through the ToDisplay states in order. It moves the text a
 * fixed number of pixels per call, so slide speed follows the call rate rather than elapsed time.
 * The caller polls isCompleted after Update, and Reset rewinds to the first slide so the object
 * can be reused.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PuzzleFighter
{
    class Screen_GetReady
    {
        #region init

        SoundEffect ready, fight;
        /// <summary>
        /// timePast gathers elapsed game time only during the two hold states and is zeroed when
        /// each ends, so both holds are measured from their own start against timeToWait.
        /// </summary>
        TimeSpan timePast, timeToWait;

        /// <summary>
        /// Each slide state ends only when the text X equals a bound exactly, which is why every
        /// move in Update is clamped to that bound.
        /// </summary>
        enum ToDisplay
        {
            SlideOnReady,
            DisplayReady,
            SlideOffReady,
            SlideOnGo,
            DisplayGo,
            SlideOffGo,
        }
        ToDisplay display;

        bool completed;
        SpriteFont font;
        String toDraw;
        Texture2D TitleBar;
        Vector2 StringSize, StringTargetLoc, StringCurrentLoc;
        int speed;
        Color color;

        // constructor
        public Screen_GetReady(ContentManager Content, SpriteFont fontIn)
        {
            // load the sfx
            ready = Content.Load<SoundEffect>("Voice\\getready");
            fight = Content.Load<SoundEffect>("Voice\\fight");

            TitleBar = Content.Load<Texture2D>("Backgrounds\\TitleBar");

            // set the speed
            speed = 50;

            // set first state
            timePast = new TimeSpan(0, 0, 0);
            // A hold ends on the first call where the total is strictly over 700 ms, which is
            // about 42 calls at 60 calls a second.
            timeToWait = new TimeSpan(0, 0, 0, 0, 700);   // 700 milliseconds
            display = ToDisplay.SlideOnReady;
            completed = false;

            // load the font
            font = fontIn;

            // initialize the string
            toDraw = "GET READY";
            // The target centres the measured text both ways. The start X is the back buffer
            // width, so the text begins just off the right edge.
            StringSize = font.MeasureString(toDraw);
            StringTargetLoc = new Vector2((CuBlocks.BackBufferWidth / 2) - (StringSize.X / 2), 
                (CuBlocks.BackBufferHeight / 2) - (StringSize.Y / 2));
            StringCurrentLoc = new Vector2(CuBlocks.BackBufferWidth, StringTargetLoc.Y);

            // set the color
            color = Color.White;
        }

        // reset the state
        public void Reset()
        {
            completed = false;
            timePast = new TimeSpan(0, 0, 0);
            display = ToDisplay.SlideOnReady;

            // initialize the string
            toDraw = "GET READY";
            // This is needed because the last run left toDraw as FIGHT, with its position off the
            // left edge.
            StringSize = font.MeasureString(toDraw);
            StringTargetLoc = new Vector2((CuBlocks.BackBufferWidth / 2) - (StringSize.X / 2), 
                (CuBlocks.BackBufferHeight / 2) - (StringSize.Y / 2));
            StringCurrentLoc = new Vector2(CuBlocks.BackBufferWidth, StringTargetLoc.Y);
        }

        #endregion

        #region Update

        public void Update(GameTime gameTime)
        {
            // The X -= speed inside Clamp moves the text first, and Clamp then pins it at the
            // target so the equality test can succeed. For example, with a buffer 1280 wide and
            // text 400 wide the target is 440. The text is at 480 after 16 calls, and the 17th
            // gives 430, which is clamped to 440 and ends the slide.
            if (display == ToDisplay.SlideOnReady)
            {
                // if it's sliding IN the ready, move it along
                StringCurrentLoc.X = MathHelper.Clamp((StringCurrentLoc.X -= speed), 
                    StringTargetLoc.X, CuBlocks.BackBufferWidth);

                // The clip plays only on arrival, at full volume and at pitch -0.35 on XNA's scale
                // from one octave down (-1) to one octave up (1).
                if (StringCurrentLoc.X == StringTargetLoc.X)
                {
                    // move on to next state
                    display = ToDisplay.DisplayReady;

                    // play the sound
                    ready.Play(1.0f, -0.35f, 0);
                }
            }
            else if (display == ToDisplay.DisplayReady)
            {
                // wait for the set time
                timePast += gameTime.ElapsedGameTime;

                if (timePast > timeToWait)
                {
                    // reset the time for use
                    timePast = new TimeSpan(0);

                    // start sliding out
                    display = ToDisplay.SlideOffReady;
                }
            }
            else if (display == ToDisplay.SlideOffReady)
            {
                // move it along
                StringCurrentLoc.X = MathHelper.Clamp((StringCurrentLoc.X -= speed),
                    0 - StringSize.X, CuBlocks.BackBufferWidth);

                // At minus the string width, the text's right edge is at X zero and none of it
                // shows. Only then is FIGHT measured and given its own centred target, since its
                // width differs, and restarted at the right edge.
                if (StringCurrentLoc.X == 0 - StringSize.X)
                {
                    // set the string to FIGHT
                    toDraw = "FIGHT";

                    // re-set the row
                    StringSize = font.MeasureString(toDraw);
                    StringTargetLoc = new Vector2((CuBlocks.BackBufferWidth / 2) 
                        - (StringSize.X / 2), (CuBlocks.BackBufferHeight / 2) - (StringSize.Y / 2));
                    StringCurrentLoc = new Vector2(CuBlocks.BackBufferWidth, StringTargetLoc.Y);

                    // move on to next state
                    display = ToDisplay.SlideOnGo;
                }
            }
            else if (display == ToDisplay.SlideOnGo)
            {
                // if it's sliding IN the go, move it along
                StringCurrentLoc.X = MathHelper.Clamp((StringCurrentLoc.X -= speed), 
                    StringTargetLoc.X, CuBlocks.BackBufferWidth);

                if (StringCurrentLoc.X == StringTargetLoc.X)
                {
                    // move on to next state
                    display = ToDisplay.DisplayGo;

                    // play the sound
                    fight.Play(1.0f, -0.35f, 0);
                }
            }
            else if (display == ToDisplay.DisplayGo)
            {
                // wait for the set time
                timePast += gameTime.ElapsedGameTime;

                // the "flickering" effect
                if ((timePast < new TimeSpan(0, 0, 0, 0, 100)) && (color == Color.White))
                {
                    // The flicker works in 100 ms bands of the hold: red before 100 ms, white to
                    // 200, red to 300, then white. Each branch also tests the current colour so it
                    // fires once per band, and a total of exactly 100, 200 or 300 ms matches no
                    // band and leaves the colour unchanged.
                    color = Color.Red;
                }
                else if ((timePast > new TimeSpan(0, 0, 0, 0, 100)) && (timePast < new TimeSpan(0, 0, 0, 0, 200))
                    && (color == Color.Red))
                {
                    color = Color.White;
                }
                else if ((timePast > new TimeSpan(0, 0, 0, 0, 200)) && (timePast < new TimeSpan(0, 0, 0, 0, 300))
                    && (color == Color.White))
                {
                    color = Color.Red;
                }
                else if ((timePast > new TimeSpan(0, 0, 0, 0, 300)) && (color == Color.Red))
                {
                    // set it to white for the rest
                    color = Color.White;
                }

                // This is tested after the flicker, so the call that passes 700 ms still sets the
                // colour before the state changes.
                if (timePast > timeToWait)
                {
                    // reset the time for use
                    timePast = new TimeSpan(0);

                    // start sliding out
                    display = ToDisplay.SlideOffGo;
                }
            }
            else if (display == ToDisplay.SlideOffGo)
            {
                // move it along
                StringCurrentLoc.X = MathHelper.Clamp((StringCurrentLoc.X -= speed), 
                    0 - StringSize.X, CuBlocks.BackBufferWidth);

                // check to see if we are done
                if (StringCurrentLoc.X == 0 - StringSize.X)
                {
                    // The state stays SlideOffGo, so later Update calls keep the text clamped off
                    // screen and completed stays true until Reset.
                    completed = true;
                }
            }
        }

        // check state
        public bool isCompleted()
        {
            return completed;
        }

        #endregion Update

        #region Draw

        /// <summary>
        /// The bar is tinted black at alpha 150 to darken what lies under it, is vertically centred
        /// like the text, and uses layer depth 0.46 against the text's 0.45.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // draw the title bar first
            spriteBatch.Draw(TitleBar, new Vector2(0, 
                (CuBlocks.BackBufferHeight / 2) - (TitleBar.Height / 2)), null, 
                new Color(0, 0, 0, 150), 0, new Vector2(0, 0), 
                1, SpriteEffects.None, 0.46f);

            // the actual text
            spriteBatch.DrawString(font, toDraw, StringCurrentLoc, 
                color, 0, new Vector2(0, 0), 
                1, SpriteEffects.None, 0.45f);
        }

        #endregion Draw
    }
}
