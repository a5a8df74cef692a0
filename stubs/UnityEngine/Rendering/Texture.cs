// Stand-in for Unity's texture and sprite assets (Unity engine): pixels live in memory, nothing is drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color32[] _pixels = new Color32[0];

        internal Texture2D() { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color32[w * h];
        }

        // Reads the size from a PNG header; the image is not decoded, so its pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++)
                if (data[i] != signature[i]) return false;
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        private static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

        public Color32[] GetPixels32() { return (Color32[])_pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != _pixels.Length) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            colors.CopyTo(_pixels, 0);
        }

        // The pixels already are the texture: there is no GPU copy to update.
        public void Apply() { }
    }

    public class Sprite : Object { }
}
