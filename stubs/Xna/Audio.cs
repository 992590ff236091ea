// Stand-in for the XNA 3.1 / Xbox 360 host: sound is a device. Sounds and songs keep their state
// and play nothing.
namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState { Playing, Paused, Stopped }

    public class SoundEffect
    {
        internal SoundEffect() { }

        /// <summary>
        /// Plays nothing and always returns true, while XNA's Play returns false when the sound
        /// cannot start because too many sounds are already playing.
        /// </summary>
        public bool Play()
        {
            return true;
        }

        public bool Play(float volume, float pitch, float pan)
        {
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    public class SoundEffectInstance
    {
        internal SoundEffectInstance()
        {
            State = SoundState.Stopped;
            Volume = 1;
        }

        public bool IsLooped { get; set; }
        public float Volume { get; set; }
        public SoundState State { get; private set; }

        public void Play()
        {
            State = SoundState.Playing;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
        public static bool IsRepeating { get; set; }
    }
}
