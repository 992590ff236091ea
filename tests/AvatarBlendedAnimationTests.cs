/*
 * Checks the game's blended avatar animation: built on a wave it shows the wave's bones, and after
 * Play it moves from the old pose into a punch loaded from content, which it reaches within half a
 * second.
 */
using System;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace PuzzleFighter.Tests
{
    public class AvatarBlendedAnimationTests
    {
        [Fact]
        public void BonesBlendFromTheOldPoseIntoTheNewAnimationWhichStopsOnItsLength()
        {
            CustomAvatarAnimationData data = new ContentManager { RootDirectory = "Content" }.Load<CustomAvatarAnimationData>("CustomAnimation\\Punch");
            CustomAvatarAnimationPlayer punch = new CustomAvatarAnimationPlayer(data.Name, data.Length, data.Keyframes);
            AvatarAnimation wave = new AvatarAnimation(AvatarAnimationPreset.Wave);
            AvatarAnimation angry = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
            AvatarBlendedAnimation blended = new AvatarBlendedAnimation(wave);
            blended.Update(TimeSpan.FromSeconds(1), false);
            Assert.Equal(wave.BoneTransforms, blended.BoneTransforms);

            var oldPose = blended.BoneTransforms;
            // Play on its own leaves the bones on the old pose, but the face switches at once to
            // the expression passed in, which differs from the punch player's own expression.
            blended.Play(punch, angry.Expression);
            Assert.Equal(oldPose, blended.BoneTransforms);
            Assert.Equal(angry.Expression, blended.Expression);
            Assert.NotEqual(punch.Expression, blended.Expression);

            blended.Update(TimeSpan.FromSeconds(0.1), false);
            Assert.NotEqual(oldPose, blended.BoneTransforms);
            Assert.NotEqual(punch.BoneTransforms, blended.BoneTransforms);

            blended.Update(TimeSpan.FromSeconds(0.4), false);
            Assert.Equal(punch.BoneTransforms, blended.BoneTransforms);

            // Five more seconds leave the punch held at its length, and the wave, no longer
            // stepped since Play, still stands at one second.
            blended.Update(TimeSpan.FromSeconds(5), false);
            Assert.Equal(punch.Length, punch.CurrentPosition);
            Assert.Equal(TimeSpan.FromSeconds(1), wave.CurrentPosition);
        }
    }
}
