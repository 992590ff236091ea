/*
 * Runs the pre-round banner for a single-player game. "GET READY" slides in from the right edge to
 * the screen centre, holds while a voice clip plays, then slides off the left. "GO" follows the
 * same path and flashes red and white while it holds. Update advances a six-stage state machine
 * once per call, and Draw renders a translucent bar with the current text at StringCurrentLoc. The
 * caller polls isCompleted and calls Reset before showing the banner again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PuzzleFighter
{
    class Screen_GetReadySP
    {
        /// <summary>
        /// Stages in the order the Update switch moves through them; each one hands off to the
        /// next, and SlideOffGo is final.
        /// </summary>
        enum ToDisplay
        {
            SlideOnReady,
            DisplayReady,
            SlideOffReady,
            SlideOnGo,
            DisplayGo,
            SlideOffGo
        }

        SoundEffect ready, fight;
        TimeSpan timePast;
        /// <summary>
        /// Hold time of 700 ms, used for both the "GET READY" and "GO" pauses.
        /// </summary>
        TimeSpan timeToWait;
        ToDisplay display;
        /// <summary>
        /// Set only once "GO" has fully left the screen; only Reset clears it.
        /// </summary>
        bool completed;
        SpriteFont font;
        string toDraw;
        Texture2D TitleBar;
        Vector2 StringSize;
        Vector2 StringTargetLoc;
        Vector2 StringCurrentLoc;
        /// <summary>
        /// Pixels moved per Update call, not scaled by elapsed time, so slide duration depends on
        /// the frame rate.
        /// </summary>
        int speed;
        Color color;

        public Screen_GetReadySP(ContentManager Content, SpriteFont fontIn)
        {
            ready = Content.Load<SoundEffect>("Voice\\getready");
            fight = Content.Load<SoundEffect>("Voice\\go");
            TitleBar = Content.Load<Texture2D>("Backgrounds\\TitleBar");

            speed = 50;
            timePast = new TimeSpan(0, 0, 0);
            timeToWait = new TimeSpan(0, 0, 0, 0, 700);
            display = ToDisplay.SlideOnReady;
            completed = false;
            font = fontIn;
            toDraw = "GET READY";
            StringSize = font.MeasureString(toDraw);
            // Centres the text. For example, with a 1280-wide buffer and a 200-wide string, X =
            // 640 - 100 = 540.
            StringTargetLoc = new Vector2(CuBlocks.BackBufferWidth / 2 - StringSize.X / 2, CuBlocks.BackBufferHeight / 2 - StringSize.Y / 2);
            // Starts just past the right edge, at the same height as the target.
            StringCurrentLoc = new Vector2(CuBlocks.BackBufferWidth, StringTargetLoc.Y);
            color = Color.White;
        }
        /// <summary>
        /// Restores the "GET READY" start state for reuse; color and speed are left as they are.
        /// </summary>
        public void Reset()
        {
            completed = false;
            timePast = new TimeSpan(0, 0, 0);
            display = ToDisplay.SlideOnReady;
            toDraw = "GET READY";
            StringSize = font.MeasureString(toDraw);
            StringTargetLoc = new Vector2(CuBlocks.BackBufferWidth / 2 - StringSize.X / 2, CuBlocks.BackBufferHeight / 2 - StringSize.Y / 2);
            StringCurrentLoc = new Vector2(CuBlocks.BackBufferWidth, StringTargetLoc.Y);
        }
        public void Update(GameTime gameTime)
        {
            switch (display)
            {
                case ToDisplay.SlideOnReady:
                    // Decrements then clamps at the target, so the exact equality test below can
                    // succeed. With target 540 and start 1280 at 50 per call, X goes 1230, ...,
                    // 580, then 530 is clamped up to 540.
                    StringCurrentLoc.X = MathHelper.Clamp(StringCurrentLoc.X -= speed, StringTargetLoc.X, CuBlocks.BackBufferWidth);
                    if (StringCurrentLoc.X == StringTargetLoc.X)
                    {
                        display = ToDisplay.DisplayReady;
                        // Plays once on arrival, at full volume, pitched down by 0.35, centred.
                        ready.Play(1.0f, -0.35f, 0.0f);
                    }
                    break;
                case ToDisplay.DisplayReady:
                    // Accumulates frame time; the timer is zeroed on leaving so the GO hold starts
                    // from zero.
                    timePast += gameTime.ElapsedGameTime;
                    if (timePast > timeToWait)
                    {
                        timePast = new TimeSpan(0);
                        display = ToDisplay.SlideOffReady;
                    }
                    break;
                case ToDisplay.SlideOffReady:
                    // The lower bound of minus the text width is the point where the string is
                    // entirely off the left edge.
                    StringCurrentLoc.X = MathHelper.Clamp(StringCurrentLoc.X -= speed, 0 - StringSize.X, CuBlocks.BackBufferWidth);
                    if (StringCurrentLoc.X == 0 - StringSize.X)
                    {
                        // Swaps in the shorter word, so its size, centre and right-edge start must
                        // all be recomputed.
                        toDraw = "GO";
                        StringSize = font.MeasureString(toDraw);
                        StringTargetLoc = new Vector2(CuBlocks.BackBufferWidth / 2 - StringSize.X / 2, CuBlocks.BackBufferHeight / 2 - StringSize.Y / 2);
                        StringCurrentLoc = new Vector2(CuBlocks.BackBufferWidth, StringTargetLoc.Y);
                        display = ToDisplay.SlideOnGo;
                    }
                    break;
                case ToDisplay.SlideOnGo:
                    StringCurrentLoc.X = MathHelper.Clamp(StringCurrentLoc.X -= speed, StringTargetLoc.X, CuBlocks.BackBufferWidth);
                    if (StringCurrentLoc.X == StringTargetLoc.X)
                    {
                        display = ToDisplay.DisplayGo;
                        fight.Play(1.0f, -0.35f, 0.0f);
                    }
                    break;
                case ToDisplay.DisplayGo:
                    timePast += gameTime.ElapsedGameTime;
                    // Flash pattern: red under 100 ms, white from 100 to 200, red from 200 to 300,
                    // white after 300. The colour test in each branch makes each switch happen
                    // once.
                    if (timePast < new TimeSpan(0, 0, 0, 0, 100) && color == Color.White)
                    {
                        color = Color.Red;
                    }
                    else if (timePast > new TimeSpan(0, 0, 0, 0, 100) && timePast < new TimeSpan(0, 0, 0, 0, 200) && color == Color.Red)
                    {
                        color = Color.White;
                    }
                    else if (timePast > new TimeSpan(0, 0, 0, 0, 200) && timePast < new TimeSpan(0, 0, 0, 0, 300) && color == Color.White)
                    {
                        color = Color.Red;
                    }
                    else if (timePast > new TimeSpan(0, 0, 0, 0, 300) && color == Color.Red)
                    {
                        color = Color.White;
                    }
                    if (timePast > timeToWait)
                    {
                        timePast = new TimeSpan(0);
                        display = ToDisplay.SlideOffGo;
                    }
                    break;
                case ToDisplay.SlideOffGo:
                    StringCurrentLoc.X = MathHelper.Clamp(StringCurrentLoc.X -= speed, 0 - StringSize.X, CuBlocks.BackBufferWidth);
                    if (StringCurrentLoc.X == 0 - StringSize.X)
                    {
                        // Stays in this stage; further Update calls only re-clamp X at the same
                        // spot.
                        completed = true;
                    }
                    break;
            }
        }

        public bool isCompleted()
        {
            return completed;
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            // Semi-transparent black bar centred vertically, at layer depth 0.46 against the
            // text's 0.45.
            spriteBatch.Draw(TitleBar, new Vector2(0, CuBlocks.BackBufferHeight / 2 - TitleBar.Height / 2), null, new Color(0, 0, 0, 150), 0, new Vector2(0), 1, SpriteEffects.None, 0.46f);
            spriteBatch.DrawString(font, toDraw, StringCurrentLoc, color, 0, new Vector2(0), 1, SpriteEffects.None, 0.45f);
        }
    }
}
