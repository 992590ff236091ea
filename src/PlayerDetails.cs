/*
 * Runs one player's join panel, which slides sideways to a target X and shows placeholder text
 * until a player is added and has finished loading. Update then loads that player's avatar once,
 * falling back to a random one if theirs is invalid, and keeps its celebration animation running.
 * DrawSceneToTexture renders the avatar into an offscreen texture that Draw scales onto the panel
 * with the name and motto. setTargetPos starts an exit, and isOkToExit turns true once the panel
 * arrives; Reset clears everything so the panel can be reused.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace PuzzleFighter
{
    class PlayerDetails
    {
        private String PlaceHolderText = "Press 'A' to Join";
        private Texture2D backGround;
        private Vector2 currentPos;
        private Vector2 targetPos;
        private Player player;
        private Avatar avatar;
        private SpriteFont normalFont;
        private RenderTarget2D renderTarget;
        private AvatarDescription avatarDesc;
        private AvatarRenderer avatarRenderer;
        private AvatarAnimation avatarAnimation;
        /// <summary>
        /// Set before LoadAvatar runs so the avatar loads only once; it also gates
        /// DrawSceneToTexture.
        /// </summary>
        private Boolean avatarImageLoaded;
        private CuBlocks root;
        /// <summary>
        /// Used both as the slide step per Update and as the text margin inside the panel.
        /// </summary>
        private int offSet = 40;
        private Boolean toExit;
        /// <summary>
        /// Turns true on the first Update that finds the panel at its target after setTargetPos has
        /// set toExit.
        /// </summary>
        private Boolean okToExit;

        private Texture2D avatarImage;

        public PlayerDetails(Texture2D backgroundIn, Vector2 currentPosIn, Vector2 targetPosIn, SpriteFont normalFontIn, CuBlocks rootIn)
        {
            toExit = false;
            okToExit = false;
            root = rootIn;
            backGround = backgroundIn;
            currentPos = currentPosIn;
            targetPos = targetPosIn;
            normalFont = normalFontIn;
            // Sized and formatted like the back buffer; Draw later squeezes the whole texture into
            // a 760x428 rectangle.
            renderTarget = new RenderTarget2D(root.getGraphicsDevice(), root.getGraphicsDevice().PresentationParameters.BackBufferWidth, root.getGraphicsDevice().PresentationParameters.BackBufferHeight, 1,
                root.getGraphicsDevice().PresentationParameters.BackBufferFormat);
            avatarImageLoaded = false;
        }

        public Boolean reachedLoc()
        {
            // Only X is compared, because Y is never moved.
            if (targetPos.X == currentPos.X)
                return true;

            return false;
        }

        public void setTargetPos(Vector2 targetPosIn)
        {
            targetPos = targetPosIn;
            toExit = true;
        }

        public void addPlayer(Player playerIn)
        {
            PlaceHolderText = "Loading...";
            player = playerIn;
        }

        public void removePlayer()
        {
            PlaceHolderText = "Press 'A' to Join";
            player = null;
        }

        public void Reset(int currentX, int targetX)
        {
            avatarImage = null;
            currentPos.X = currentX;
            targetPos.X = targetX;
            player = null;
            avatar = null;
            avatarImageLoaded = false;
            avatarAnimation = null;
            // The renderer is disposed before it is dropped; the render target is kept for the
            // next player.
            if (avatarRenderer != null)
                avatarRenderer.Dispose();
            avatarRenderer = null;
            avatarDesc = null;
            PlaceHolderText = "Press 'A' to Join";
            okToExit = false;
            toExit = false;
        }

        public void setText(String textIn)
        {
            PlaceHolderText = textIn;
        }

        public Boolean isOkToExit()
        {
            return okToExit;
        }

        public void Update(GameTime gameTime)
        {
            // Sliding from 100 toward 200 goes 140, 180, then clamps to 200 instead of 220, so the
            // panel lands exactly and the next Update takes the else branch.
            if (currentPos.X < targetPos.X)
                currentPos.X = MathHelper.Clamp(currentPos.X + offSet, -backGround.Width, targetPos.X);
            else if (currentPos.X > targetPos.X)
                currentPos.X = MathHelper.Clamp(currentPos.X - offSet, targetPos.X, CuBlocks.BackBufferWidth);
            else
            {
                if (toExit && !okToExit)
                {
                    okToExit = true;
                }
            }

            // Waits until the player reports it has stopped loading, then loads the avatar a
            // single time.
            if (player != null && !player.stillLoading() && !avatarImageLoaded)
            {
                avatarImageLoaded = true;
                LoadAvatar();
            }

            // The animation only advances once the renderer has finished loading; looping is off,
            // so it stops at its end.
            if (avatarRenderer != null && avatarRenderer.IsLoaded)
            {
                avatarAnimation.Update(gameTime.ElapsedGameTime, false);
            }
        }

        private AvatarAnimation RandomCelebration()
        {
            Random rand = new Random();

            // Next(5) yields 0 to 4, and each value has a case, so the null return below is not
            // reached.
            switch (rand.Next(5))
            {
                case 0:
                    return new AvatarAnimation(AvatarAnimationPreset.Celebrate);

                case 1:
                    return new AvatarAnimation(AvatarAnimationPreset.Clap);

                case 2:
                    return new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);

                case 3:
                    return new AvatarAnimation(AvatarAnimationPreset.Wave);

                case 4:
                    return new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);
            }

            return null;
        }

        public void DrawSceneToTexture(GraphicsDevice graphicsDevice)
        {
            if (avatarImageLoaded)
            {
                // Clears to transparent so only the avatar shows over the panel, then restores the
                // back buffer before taking the texture.
                graphicsDevice.SetRenderTarget(0, renderTarget);
                graphicsDevice.Clear(new Color(0, 0, 0, 0));
                avatarRenderer.Draw(avatarAnimation.BoneTransforms, avatarAnimation.Expression);
                graphicsDevice.SetRenderTarget(0, null);
                avatarImage = renderTarget.GetTexture();
            }
        }

        private void LoadAvatar()
        {
            avatar = player.getAvatar();
            avatarDesc = player.getAvatar().getDescription();

            if (!avatarDesc.IsValid)
            {   // the gamer doesn't have an avatar so default to a random avatar
                // A random avatar stands in when the gamer has none.
                avatarDesc = AvatarDescription.CreateRandom();
            }

            avatarRenderer = new AvatarRenderer(avatarDesc, true);
            avatarAnimation = RandomCelebration();

            // Turns the avatar 180 degrees about Y; the camera below sits at z 2.25 at chest
            // height 0.75 and looks at the same height.
            avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(180));

            avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45f), root.getGraphicsDevice().Viewport.AspectRatio, 0.01f, 200f);

            avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 0.75f, 2.25f), new Vector3(0, 0.75f, 0), Vector3.Up);
        }

        public Boolean isCompleted()
        {
            if (avatarAnimation == null)
                return false;

            // Returns true only once the non-looping celebration has played to its end; it is
            // false before any avatar loads.
            if (avatarAnimation.CurrentPosition == avatarAnimation.Length)
                return true;

            return false;
        }

        public Boolean hasPlayer()
        {
            if (player == null)
            {
                return false;
            }

            return true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The background is tinted black at alpha 150.
            spriteBatch.Draw(backGround, currentPos, null, new Color(0, 0, 0, 150),
                0, new Vector2(0), 1, SpriteEffects.None, 0.41f);

            Vector2 nameSize = normalFont.MeasureString(PlaceHolderText);
            // With a 800-wide background and 200-wide text, x is 300, which centres the text in
            // the panel.
            int x = backGround.Width / 2 - (int)(nameSize.X / 2);
            int y = backGround.Height / 2 - (int)(nameSize.Y / 2);

            if (player == null || player.stillLoading())
            {
                spriteBatch.DrawString(normalFont, PlaceHolderText, new Vector2(currentPos.X + x, currentPos.Y + y), Color.White,
                0, new Vector2(0), 1, SpriteEffects.None, 0.4f);
            }
            else
            {
                // Between the end of loading and the first DrawSceneToTexture call, only the
                // background is drawn.
                if (avatarImage != null)
                {
                    // This offset centres the 760x428 avatar image horizontally on the panel.
                    x = backGround.Width / 2 - 387;

                    spriteBatch.DrawString(normalFont, player.getName() + "\n" + player.getProfile().Motto, new Vector2(currentPos.X + offSet, currentPos.Y + offSet), Color.White,
                    0, new Vector2(0), 1, SpriteEffects.None, 0.4f);
                    spriteBatch.Draw(avatarImage, new Rectangle((int)currentPos.X + x, (int)currentPos.Y + 100, 760, 428), null, Color.White, 0,
                        new Vector2(0), SpriteEffects.None, 0.39f);
                }
            }
        }
    }
}
