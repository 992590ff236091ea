using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace PuzzleFighter
{
    /// <summary>
    /// Plays one avatar animation at a time. When a new one starts, the bones blend from the pose
    /// shown at that moment into the new animation over a short fixed time, then follow it alone.
    /// </summary>
    class AvatarBlendedAnimation
    {
        private static readonly TimeSpan BlendTime = new TimeSpan(0, 0, 0, 0, 250);

        private IAvatarAnimation currentAnimation;
        private ReadOnlyCollection<Matrix> blendFrom;
        private TimeSpan timeBlended;
        private AvatarExpression? expression;

        public AvatarBlendedAnimation(IAvatarAnimation animation)
        {
            currentAnimation = animation;
            timeBlended = BlendTime;
        }

        public void Play(IAvatarAnimation animation)
        {
            // The pose shown now is kept before the switch, so the blend starts where the avatar is.
            blendFrom = BoneTransforms;
            timeBlended = TimeSpan.Zero;
            currentAnimation = animation;
            expression = null;
        }

        /// <summary>
        /// Plays the animation but shows the given face instead of the animation's own.
        /// </summary>
        public void Play(IAvatarAnimation animation, AvatarExpression expressionIn)
        {
            Play(animation);
            expression = expressionIn;
        }

        /// <summary>
        /// Advances the animation now playing, so callers can compare its CurrentPosition with its
        /// Length, and the blend toward it.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentAnimation.Update(elapsedAnimationTime, loop);
            if (timeBlended < BlendTime)
                timeBlended += elapsedAnimationTime;
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get
            {
                ReadOnlyCollection<Matrix> target = currentAnimation.BoneTransforms;
                if (timeBlended >= BlendTime)
                    return target;

                float amount = (float)(timeBlended.TotalSeconds / BlendTime.TotalSeconds);
                Matrix[] bones = new Matrix[target.Count];
                for (int i = 0; i < bones.Length; i++)
                    bones[i] = Matrix.Lerp(blendFrom[i], target[i], amount);
                return new ReadOnlyCollection<Matrix>(bones);
            }
        }

        public AvatarExpression Expression
        {
            get { return expression ?? currentAnimation.Expression; }
        }
    }
}
