// Stand-in for the XNA 3.1 / Xbox 360 host: the pads, whose states the controller script sets.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Keeps one static state per pad, which the controller script writes through SetButton and the
    /// stick setter and which GetState reads back whole.
    /// </summary>
    public enum ButtonState { Released, Pressed }

    public enum Buttons { A, B, X, Y, Start, Back, LeftShoulder, RightShoulder, Up, Down, Left, Right }

    public struct GamePadButtons
    {
        public ButtonState A { get; internal set; }
        public ButtonState B { get; internal set; }
        public ButtonState X { get; internal set; }
        public ButtonState Y { get; internal set; }
        public ButtonState Start { get; internal set; }
        public ButtonState Back { get; internal set; }
        public ButtonState LeftShoulder { get; internal set; }
        public ButtonState RightShoulder { get; internal set; }
    }

    public struct GamePadDPad
    {
        public ButtonState Up { get; internal set; }
        public ButtonState Down { get; internal set; }
        public ButtonState Left { get; internal set; }
        public ButtonState Right { get; internal set; }
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 left) : this()
        {
            Left = left;
        }

        public Vector2 Left { get; private set; }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        internal static readonly GamePadState[] states = new GamePadState[4];
        internal static readonly Vector2[] vibration = new Vector2[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return states[(int)playerIndex];
        }

        /// <summary>
        /// Always returns true and only stores the motor speeds, whereas XNA returns false when the
        /// pad cannot take the request.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            vibration[(int)playerIndex] = new Vector2(leftMotor, rightMotor);
            return true;
        }

        internal static void SetButton(PlayerIndex pad, Buttons button, bool pressed)
        {
            ButtonState state = pressed ? ButtonState.Pressed : ButtonState.Released;
            GamePadButtons b = states[(int)pad].Buttons;
            GamePadDPad d = states[(int)pad].DPad;
            switch (button)
            {
                case Buttons.A: b.A = state; break;
                case Buttons.B: b.B = state; break;
                case Buttons.X: b.X = state; break;
                case Buttons.Y: b.Y = state; break;
                case Buttons.Start: b.Start = state; break;
                case Buttons.Back: b.Back = state; break;
                case Buttons.LeftShoulder: b.LeftShoulder = state; break;
                case Buttons.RightShoulder: b.RightShoulder = state; break;
                case Buttons.Up: d.Up = state; break;
                case Buttons.Down: d.Down = state; break;
                case Buttons.Left: d.Left = state; break;
                case Buttons.Right: d.Right = state; break;
            }
            states[(int)pad].Buttons = b;
            states[(int)pad].DPad = d;
        }
    }
}
