// Stand-in for the XNA 3.1 / Xbox 360 host: a renderer is not rebuilt. Textures, render targets
// and models draw nothing; SpriteBatch.DrawString records its text for the frame's transcript line.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, BackToFront }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }

    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a) : this()
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color DarkRed { get { return new Color(139, 0, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color LightGreen { get { return new Color(144, 238, 144, 255); } }

        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }
        public override bool Equals(object obj) { return obj is Color && ((Color)obj).R == R && ((Color)obj).G == G && ((Color)obj).B == B && ((Color)obj).A == A; }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public SurfaceFormat BackBufferFormat { get { return SurfaceFormat.Color; } }
    }

    public struct Viewport
    {
        public int Width, Height;

        public float AspectRatio { get { return (float)Width / Height; } }
    }

    public class GraphicsDevice
    {
        internal readonly List<string> drawnText = new List<string>();

        internal GraphicsDevice(int width, int height)
        {
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height };
            Viewport = new Viewport { Width = width, Height = height };
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; private set; }

        /// <summary>
        /// Does nothing, because there is no back buffer to clear.
        /// </summary>
        public void Clear(Color color) { }

        /// <summary>
        /// Ignores the target, so text drawn while a render target is set still goes into the
        /// device's drawnText and shows in that frame's transcript line, while XNA would send it
        /// into the target.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }
    }

    public class Texture2D
    {
        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class RenderTarget2D
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            texture = new Texture2D(width, height);
        }

        public Texture2D GetTexture()
        {
            // Returns the same empty texture, sized as the target, on every call, while XNA 3.1
            // returns the target's rendered contents.
            return texture;
        }
    }

    /// <summary>
    /// A font measured from its description's size and spacing: each character is 0.6 of the size
    /// wide plus the spacing, and each line 1.3 of the size high.
    /// </summary>
    public class SpriteFont
    {
        readonly float size, spacing;

        internal SpriteFont(float size, float spacing)
        {
            this.size = size;
            this.spacing = spacing;
        }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            // Width comes only from the longest line's character count, not from glyph widths and
            // kerning as in XNA, so proportional text measures the same as any other text of equal
            // length.
            return new Vector2((float)Math.Ceiling(longest * (size * 0.6f + spacing)), (float)Math.Ceiling(lines.Length * size * 1.3f));
        }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }

        public void End() { }

        public void Draw(Texture2D texture, Vector2 position, Color color) { }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) { }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            device.drawnText.Add(text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            device.drawnText.Add(text);
        }
    }

    public class BasicEffect
    {
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public void EnableDefaultLighting() { }
    }

    public class ModelMesh
    {
        public List<BasicEffect> Effects { get; private set; }

        public void Draw() { }
    }

    /// <summary>
    /// The ground model is an empty placeholder: it has no meshes.
    /// </summary>
    public class Model
    {
        public Model()
        {
            Meshes = new List<ModelMesh>();
        }

        public List<ModelMesh> Meshes { get; private set; }
    }
}
