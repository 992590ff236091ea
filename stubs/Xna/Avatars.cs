// Stand-in for the XNA 3.1 / Xbox 360 host: avatars draw nothing and load at once. A preset
// animation lasts a fixed few seconds and turns every bone a little as it plays.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Celebrate, Clap, Wave, FemaleAngry, FemaleCry, FemaleLaugh, FemaleShocked,
        MaleAngry, MaleCry, MaleLaugh, MaleSurprised,
        Stand0, Stand1, Stand2, Stand3, Stand4, Stand5, Stand6, Stand7
    }

    /// <summary>
    /// The face an avatar shows; the stand-in tells faces apart by the animation they come from.
    /// </summary>
    public struct AvatarExpression
    {
        internal int face;
    }

    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        TimeSpan CurrentPosition { get; set; }
        AvatarExpression Expression { get; }
        TimeSpan Length { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    public class AvatarDescription
    {
        public static AvatarDescription CreateRandom()
        {
            // Returns a blank description, unlike XNA, which builds a random avatar.
            return new AvatarDescription();
        }

        public bool IsValid { get { return true; } }
    }

    public class AvatarRenderer : IDisposable
    {
        bool disposed;

        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription) { }

        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect) { }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        /// <summary>
        /// Reports the avatar as loaded at once, while XNA's renderer loads it in the background
        /// and answers false until it is ready.
        /// </summary>
        public bool IsLoaded { get { return true; } }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            if (disposed)
                throw new ObjectDisposedException("AvatarRenderer");
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    public class AvatarAnimation : IAvatarAnimation
    {
        readonly AvatarAnimationPreset preset;
        TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            preset = animationPreset;
        }

        /// <summary>
        /// Every preset lasts 3 seconds here, while in XNA the length is that of the preset's
        /// recorded animation and differs between presets.
        /// </summary>
        public TimeSpan Length { get { return new TimeSpan(0, 0, 3); } }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set { position = value < Length ? value : Length; }
        }

        public AvatarExpression Expression { get { return new AvatarExpression { face = (int)preset + 1 }; } }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get
            {
                float turn = (float)(position.TotalSeconds / Length.TotalSeconds) * ((int)preset + 1) * 0.1f;
                Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
                for (int i = 0; i < bones.Length; i++)
                    bones[i] = Matrix.CreateRotationY(turn);
                return new ReadOnlyCollection<Matrix>(bones);
            }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            position += elapsedAnimationTime;
            if (position >= Length)
                position = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
        }
    }
}
