// Stand-in for the XNA 3.1 / Xbox 360 host: content is read from the Content folder copied next
// to the program. Textures are PNG files, sounds WAV files, fonts .spritefont descriptions, models
// empty placeholders and any other type an XML file read by XmlSerializer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        /// <summary>
        /// Loads an asset once and hands the same object out after that; safe from several threads.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory ?? "", assetName.Replace('\\', '/'));
            lock (loaded)
            {
                object asset;
                if (!loaded.TryGetValue(path, out asset))
                {
                    asset = Read(typeof(T), path);
                    loaded[path] = asset;
                }
                return (T)asset;
            }
        }

        static object Read(Type type, string path)
        {
            string extension = type == typeof(Texture2D) ? ".png" : type == typeof(SoundEffect) ? ".wav"
                : type == typeof(SpriteFont) ? ".spritefont" : type == typeof(Model) ? ".x" : ".xml";
            path += extension;
            if (!File.Exists(path))
                throw new ContentLoadException("File not found: " + path);
            if (type == typeof(Texture2D))
            {
                byte[] header = new byte[24];
                using (FileStream file = File.OpenRead(path))
                    file.ReadExactly(header, 0, 24);
                return new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
            }
            if (type == typeof(SoundEffect))
                return new SoundEffect();
            if (type == typeof(Model))
                return new Model();
            if (type == typeof(SpriteFont))
            {
                XElement font = XDocument.Load(path).Root;
                return new SpriteFont(float.Parse(Value(font, "Size")), float.Parse(Value(font, "Spacing")));
            }
            using (FileStream file = File.OpenRead(path))
                return new XmlSerializer(type).Deserialize(file);
        }

        static string Value(XElement root, string name)
        {
            foreach (XElement element in root.Descendants(name))
                return element.Value;
            throw new ContentLoadException("Missing " + name);
        }

        static int BigEndian(byte[] bytes, int at)
        {
            return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
        }
    }
}
