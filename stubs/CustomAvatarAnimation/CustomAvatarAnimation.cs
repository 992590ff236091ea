// Replacement for the outside CustomAvatarAnimation library, written from the game's calls: an
// avatar animation made of keyframes read from an XML content file.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// One bone's transform from a point in the animation on.
    /// </summary>
    public class Keyframe
    {
        public int Bone;
        [XmlIgnore] public TimeSpan Time;
        public Matrix Transform;

        [XmlElement("Time")]
        public double TimeInSeconds
        {
            get { return Time.TotalSeconds; }
            set { Time = TimeSpan.FromSeconds(value); }
        }
    }

    public class CustomAvatarAnimationData
    {
        public string Name;
        [XmlIgnore] public TimeSpan Length;
        public List<Keyframe> Keyframes;

        [XmlElement("Length")]
        public double LengthInSeconds
        {
            get { return Length.TotalSeconds; }
            set { Length = TimeSpan.FromSeconds(value); }
        }
    }

    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        readonly TimeSpan length;
        readonly IList<Keyframe> keyframes;
        TimeSpan position;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, IList<Keyframe> keyframes)
        {
            this.length = length;
            this.keyframes = keyframes;
        }

        public TimeSpan Length { get { return length; } }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set { position = value; }
        }

        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        /// <summary>
        /// Each bone holds the transform of the last of its keyframes reached so far, or the
        /// identity before the first.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get
            {
                Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
                for (int i = 0; i < bones.Length; i++)
                    bones[i] = Matrix.Identity;
                foreach (Keyframe keyframe in keyframes)
                    if (keyframe.Time <= position)
                        bones[keyframe.Bone] = keyframe.Transform;
                return new ReadOnlyCollection<Matrix>(bones);
            }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            position += elapsedAnimationTime;
            if (position >= length)
                position = loop ? TimeSpan.FromTicks(position.Ticks % length.Ticks) : length;
        }
    }
}
