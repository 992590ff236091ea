/*
 * Draws one randomly generated avatar as a background spectator that plays preset animations
 * picked at random. The constructor builds all ten animations, picks an appearance and a first
 * animation, and fixes the world, projection and view matrices. Update advances the current
 * animation and, at its end, picks another and rewinds it; Draw renders the current pose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace PuzzleFighter
{
    class Spectator
    {
        private AvatarDescription avatarDescription;
        private AvatarRenderer avatarRenderer;
        private AvatarAnimation animation;
        /// <summary>
        /// The instances are reused, so an animation picked again has to be rewound before it
        /// plays.
        /// </summary>
        private AvatarAnimation[] animations = new AvatarAnimation[10];

        private Vector3 pos;
        private Random rand;

        public Spectator(Vector3 posIn, int seed, CuBlocks ownerIn)
        {
            // Each spectator has its own generator, and the same seed gives the same sequence of
            // picks.
            rand = new Random(seed);
            pos = posIn;
            loadAnimations();
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
            animation = animations[rand.Next(animations.Length)];                        

            // The matrices apply left to right: rotate 180 degrees about Y, move to pos, then
            // scale by 0.75. The scale also shrinks the offset, so pos (2,0,0) ends up at x 1.5.
            avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(180)) *
                                   Matrix.CreateTranslation(pos) *
                                   Matrix.CreateScale(0.75f);

            avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45f), ownerIn.getGraphicsDevice().Viewport.AspectRatio, 0.01f, 200f);

            avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 1, 3), new Vector3(0, 1, 0), Vector3.Up);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            avatarRenderer.Draw(animation.BoneTransforms, animation.Expression);
        }

        public void Update(GameTime gameTime)
        {
            animation.Update(gameTime.ElapsedGameTime, false);

            // Looping is off, so the position stops at Length and this test catches the end. The
            // next pick may be the same animation, which the rewind restarts.
            if(animation.CurrentPosition == animation.Length)
            {
                animation = animations[rand.Next(animations.Length)];
                animation.CurrentPosition = TimeSpan.Zero;
            }
        }

        private void loadAnimations()
        {
            animations[0] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            animations[1] = new AvatarAnimation(AvatarAnimationPreset.Clap);
            animations[2] = new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh);
            animations[3] = new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);
            animations[4] = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);
            animations[5] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            animations[6] = new AvatarAnimation(AvatarAnimationPreset.Stand3);
            animations[7] = new AvatarAnimation(AvatarAnimationPreset.Stand5);
            animations[8] = new AvatarAnimation(AvatarAnimationPreset.Stand6);
            animations[9] = new AvatarAnimation(AvatarAnimationPreset.Stand7);            
        }
    }
}
