// Stand-in for the XNA 3.1 / Xbox 360 host: the controller script that plays the part of the pads
// and of the gamers signing in (see README).
using System;
using System.Globalization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public static class Host
    {
        /// <summary>
        /// Whether Game.Run keeps to the wall clock; a test may step frames without it.
        /// </summary>
        public static bool Paced = true;

        /// <summary>
        /// Carries out one script line at once and returns the number of frames it asks to run.
        /// </summary>
        public static int Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return 0;
            try
            {
                int frames;
                if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out frames) && frames >= 0)
                    return frames;
                PlayerIndex pad = Parse<PlayerIndex>(words[1]);
                if (words[0] == "signin" && (words.Length == 3 || words.Length == 4 && words[3] == "local"))
                    Gamer.SignedInGamers.gamers[(int)pad] = new SignedInGamer(words[2], pad, words.Length == 3);
                else if (words[0] == "signout" && words.Length == 2)
                    Gamer.SignedInGamers.gamers[(int)pad] = null;
                else if ((words[0] == "press" || words[0] == "release") && words.Length > 2)
                    for (int i = 2; i < words.Length; i++)
                        GamePad.SetButton(pad, Parse<Buttons>(words[i]), words[0] == "press");
                else if (words[0] == "stick" && words.Length == 4)
                    GamePad.states[(int)pad].ThumbSticks = new GamePadThumbSticks(new Vector2(
                        MathHelper.Clamp(float.Parse(words[2], CultureInfo.InvariantCulture), -1, 1),
                        MathHelper.Clamp(float.Parse(words[3], CultureInfo.InvariantCulture), -1, 1)));
                else
                    throw new FormatException();
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine("script: cannot read '" + line.Trim() + "'");
            }
            return 0;
        }

        static T Parse<T>(string word)
        {
            if (!Enum.IsDefined(typeof(T), word))
                throw new FormatException();
            return (T)Enum.Parse(typeof(T), word);
        }
    }
}
