/*
 * Drives one fighter's avatar for a match. It builds an AvatarRenderer from the player's
 * AvatarDescription and loads stock and custom animations. A single AvatarBlendedAnimation is
 * switched between them in response to game events such as Attack, getHit, getKO and celebrate.
 * Update advances the blend each frame and chains reactions: mad and wave end in idle, clap and
 * cry end in an alternating mad or wave, and celebrate and faint set a completed flag.
 * DrawSceneToTexture renders the posed avatar into an off-screen target and keeps the result as
 * the image that Draw puts on screen, so it must run before Draw in a frame.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

using CustomAvatarAnimation;

namespace PuzzleFighter
{
    class Avatar
    {
        public enum AnimationType
        {
            Idle,
            Punch,
            Faint,
            hit,
            kick,
            celebrate,
            Clap,
            Cry,
            Mad,
            Wave
        }

        private Player owner;
        /// <summary>
        /// Tells Update which animation's end to watch for, and is what getAnimationType reports.
        /// </summary>
        private AnimationType currentType;
        private Random rand;

        /// <summary>
        /// Position before the 0.75 scale in the world matrix; x is -0.5 for player one and 0.5 for
        /// the other.
        /// </summary>
        private Vector3 pos;
        /// <summary>
        /// Yaw in degrees around the Y axis, applied when the world matrix is built.
        /// </summary>
        private float facing;
                
        /// <summary>
        /// Supplies the graphics device used for the render target and for the projection's aspect
        /// ratio.
        /// </summary>
        private CuBlocks root;
        private AvatarDescription description;

        private AvatarRenderer avatarRenderer;

        // Animations
        private AvatarAnimation idleAnimation;
        private AvatarAnimation hitAnimation;
        private AvatarAnimation celebrateAnimation;
        private AvatarAnimation angry;
        private AvatarAnimation clap;
        private AvatarAnimation cry;
        private AvatarAnimation wave;

        /// <summary>
        /// Keyframe animations loaded from content rather than built from presets; they play
        /// through the same blended animation as the stock ones.
        /// </summary>
        private CustomAvatarAnimationPlayer punchAnimation;
        private CustomAvatarAnimationPlayer kickAnimation;
        private CustomAvatarAnimationPlayer faintAnimation;

        /// <summary>
        /// Set once the celebrate or faint animation reaches its end; cleared by the constructor
        /// and by Reset.
        /// </summary>
        private bool completed;

        /// <summary>
        /// Sized to the back buffer at construction, so the captured image maps one to one onto the
        /// screen when drawn at the origin.
        /// </summary>
        private RenderTarget2D renderTarget;
        /// <summary>
        /// The one animation sampled each frame; every state change goes through its Play.
        /// </summary>
        private AvatarBlendedAnimation blendedAnimation;

        /// <summary>
        /// Records whether the last reaction chosen by switchAngry was mad, so clap and cry
        /// alternate between mad and wave.
        /// </summary>
        private bool wasAngry;

        /// <summary>
        /// Last frame captured by DrawSceneToTexture; it is null until the first capture and after
        /// Reset, and Draw draws nothing while it is null.
        /// </summary>
        Texture2D avatarImage;

        private Random random = new Random();

        public Avatar(Player playerIn, AvatarDescription descriptionIn, bool player1, ContentManager Content, CuBlocks ownerIn)
        {
            root = ownerIn;
            completed = false;

            owner = playerIn;
            currentType = AnimationType.Idle;
            rand = new Random();

            description = descriptionIn;
            if (player1)
            {
                pos = new Vector3(-0.5f, 0, 0);
                facing = 270; // facing right
            }
            else
            {
                pos = new Vector3(0.5f, 0, 0);
                facing = 90; // facing left
            }
                        
            // The world matrix is built from pos and facing, so both must be set before this call.
            setUpAvatar(ownerIn);

            // Create the animation and play it.
            loadAnimationData(Content);

            // Matches the back buffer's width, height and format as read at construction; Reset
            // keeps this same target.
            renderTarget = new RenderTarget2D(
                root.getGraphicsDevice(),
                root.getGraphicsDevice().PresentationParameters.BackBufferWidth,
                root.getGraphicsDevice().PresentationParameters.BackBufferHeight, 1,
                root.getGraphicsDevice().PresentationParameters.BackBufferFormat);
            
        }


        public void Reset(bool player1, CuBlocks ownerIn) {
            avatarImage = null;
            completed = false;
            currentType = AnimationType.Idle;
            if (player1)
            {
                pos = new Vector3(-0.5f, 0, 0);
                facing = 270; // facing right
            }
            else
            {
                pos = new Vector3(0.5f, 0, 0);
                facing = 90; // facing left
            }
            // Restarts the blend from idle, so no animation from the previous round carries over.
            blendedAnimation = new AvatarBlendedAnimation(idleAnimation);
            // the renderer of the last round is released before a new one is built
            avatarRenderer.Dispose();
            // Rebuilds the renderer so its world matrix uses the new pos and facing, which also
            // undoes the turn applied by celebrate.
            setUpAvatar(ownerIn);
            
        }



        public int Attack()
        {
            // rand.Next(2) yields 0 or 1, an even choice between punch and kick; the caller gets
            // back 500 for a punch and 700 for a kick.
            int roll = rand.Next(2);
            if (roll == 0)
            {
                punchAnimation.CurrentPosition = TimeSpan.Zero;
                // The angry animation is not played here; it is parked at the two-second mark so
                // its Expression supplies the face shown over the punch.
                angry.CurrentPosition = new TimeSpan(0, 0, 2);
                currentType = AnimationType.Punch;
                this.blendedAnimation.Play(punchAnimation, angry.Expression);
                return 500;
            }
            else
            {
                kickAnimation.CurrentPosition = TimeSpan.Zero;
                angry.CurrentPosition = new TimeSpan(0, 0, 2);
                currentType = AnimationType.kick;
                this.blendedAnimation.Play(kickAnimation, angry.Expression);
                return 700;

            }

            
        }

        public AvatarDescription getDescription() {
            return description;
        }

        public void celebrate()
        {
            // Replaces the world matrix with a fixed 180-degree turn, whatever facing is; the turn
            // stays until Reset rebuilds the renderer.
            avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(180)) * Matrix.CreateTranslation(pos) * Matrix.CreateScale(0.75f);
            celebrateAnimation.CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(celebrateAnimation);
            currentType = AnimationType.celebrate;
        }

        public void getHit()
        {
            // Starts one second and 200 milliseconds into the hit animation, skipping its opening.
            hitAnimation.CurrentPosition = new TimeSpan(0, 0, 0, 1, 200);
            blendedAnimation.Play(hitAnimation);
            currentType = AnimationType.hit;
        }
        public void setClap()
        {
            clap.CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(clap);
            currentType = AnimationType.Clap;
        }
        public void setIdle()
        {
            idleAnimation.CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(idleAnimation);
            currentType = AnimationType.Idle;
        }
        public void setMad()
        {
            // setMad and setWave flip wasAngry, which switchAngry reads to pick the next reaction.
            wasAngry = true;
            angry.CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(angry);
            currentType = AnimationType.Mad;
        }

        public void setWave()
        {
            wasAngry = false;
            wave.CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(wave);
            currentType = AnimationType.Wave;
        }

        public void setCry()
        {
            cry.CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(cry);
            currentType = AnimationType.Cry;
        }

        public void getKO()
        {
            faintAnimation.CurrentPosition = TimeSpan.Zero;
            // Pairs the faint body motion with the hit animation's current expression.
            blendedAnimation.Play(faintAnimation, this.hitAnimation.Expression);
            currentType = AnimationType.Faint;
        }

        private void setUpAvatar(CuBlocks ownerIn)
        {
            // Create an AvatarRenderer to draw the main body part.
            avatarRenderer = new AvatarRenderer(description, true);
            // The order is rotation, then translation, then scale. Because scale comes last it
            // also shrinks the offset, so x = -0.5 ends up at -0.375 in world space.
            avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(facing)) *
                Matrix.CreateTranslation(this.pos) * Matrix.CreateScale(0.75f);

            // Create projection and view matrices for drawing the avatar.
            avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                ownerIn.getGraphicsDevice().Viewport.AspectRatio, .01f, 200f);
            // Camera three units in front at height 1, looking level at (0, 1, 0), the midpoint
            // between the two fighters' x positions.
            avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 1, 3), new Vector3(0, 1, 0), Vector3.Up);
        }

        private void loadAnimationData(ContentManager Content) {
            // Stock animations come from preset values cast to AvatarAnimationPreset; idle also
            // seeds the blended animation that every later Play call uses.
            idleAnimation = new AvatarAnimation((AvatarAnimationPreset)6);
            blendedAnimation = new AvatarBlendedAnimation(idleAnimation);
            hitAnimation = new AvatarAnimation((AvatarAnimationPreset)19);
            celebrateAnimation = new AvatarAnimation((AvatarAnimationPreset)10);
            angry = new AvatarAnimation((AvatarAnimationPreset)25);
            clap = new AvatarAnimation((AvatarAnimationPreset)8);
            cry = new AvatarAnimation((AvatarAnimationPreset)28);
            wave = new AvatarAnimation((AvatarAnimationPreset)15);

            // Each custom animation is read as CustomAvatarAnimationData and rebuilt as a player
            // from its name, length and keyframes.
            CustomAvatarAnimationData punchData = Content.Load<CustomAvatarAnimationData>("CustomAnimation\\Punch");
            punchAnimation = new CustomAvatarAnimationPlayer(
                punchData.Name, punchData.Length, punchData.Keyframes);

            CustomAvatarAnimationData kickData = Content.Load<CustomAvatarAnimationData>("CustomAnimation\\Kick");
            kickAnimation = new CustomAvatarAnimationPlayer(
                kickData.Name, kickData.Length, kickData.Keyframes);

            CustomAvatarAnimationData faintData = Content.Load<CustomAvatarAnimationData>("CustomAnimation\\Faint");
            faintAnimation = new CustomAvatarAnimationPlayer(
                faintData.Name, faintData.Length, faintData.Keyframes);

        }

        public Boolean getCompleted() {
            return completed;
        }

        public AnimationType getAnimationType() {
            return currentType;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Draws the last captured frame full size at the screen origin with layer depth 0.98.
            if(this.avatarImage != null){
                spriteBatch.Draw(avatarImage, new Vector2(0), null, Color.White,
                    0, new Vector2(0), 1, SpriteEffects.None, 0.98f);
                }
        }

        public void DrawSceneToTexture(GraphicsDevice graphicsDevice)
        {
            if (avatarRenderer != null)
            {
                // Bones and expression are read from the blend once, so the renderer draws one
                // consistent pose.
                ReadOnlyCollection<Matrix> boneTransforms = blendedAnimation.BoneTransforms;
                AvatarExpression expression = blendedAnimation.Expression;

                // Binding the target diverts drawing off screen. Clearing to transparent black
                // leaves only the avatar visible when the image is later drawn over the
                // background.
                graphicsDevice.SetRenderTarget(0, renderTarget);

                // Draw the scene as normal, but with the render target bound.
                graphicsDevice.Clear(new Color(0, 0, 0, 0));
                avatarRenderer.Draw(boneTransforms, expression);

                // Reset the render target and use the scene as a texture.
                graphicsDevice.SetRenderTarget(0, null);
                // The texture is taken only after the target is unbound.
                avatarImage = renderTarget.GetTexture();
            }
        }

        /// <summary>
        /// Updates the avatar animation.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Advances the blend by the elapsed time; the checks below look for the end of the
            // current animation and choose what follows it.
            blendedAnimation.Update(gameTime.ElapsedGameTime, false);

            if (this.currentType == AnimationType.Mad)
            {
                if (this.angry.CurrentPosition == this.angry.Length)
                {
                    setIdle();
                }
            }
            else if (this.currentType == AnimationType.Wave)
            {
                if (this.wave.CurrentPosition == this.wave.Length)
                {
                    setIdle();
                }
            }
            else if (this.currentType == AnimationType.Clap)
            {
                if (this.clap.CurrentPosition == this.clap.Length)
                {
                    // Clap and cry never go straight back to idle; they pass through mad or wave
                    // first.
                    switchAngry();
                }
            }
            else if (this.currentType == AnimationType.Cry)
            {
                if (this.cry.CurrentPosition == this.cry.Length)
                {
                    switchAngry();
                }
            }
            else if (this.currentType == AnimationType.celebrate)
            {
                if (this.celebrateAnimation.CurrentPosition == this.celebrateAnimation.Length)
                {
                    // Celebrate and faint hold their last pose; only completed changes, and the
                    // caller reads it through getCompleted.
                    this.completed = true;
                }
            }
            else if(this.currentType == AnimationType.Faint) {
                if (this.faintAnimation.CurrentPosition == this.faintAnimation.Length)
                {
                    this.completed = true;
                }
            }
            
        }

        private void switchAngry()
        {
            // Example: when a clap ends with wasAngry false, setMad runs and sets it to true, so
            // the next clap or cry to end goes to setWave instead.
            if (this.wasAngry)
            {
                setWave();
            }
            else
            {
                setMad();
            }
        }


    }
}
