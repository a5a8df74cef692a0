/*
 * Keeps the downloaded ad pictures as files under the persistent data folder, named after the
 * last part of their address, so a picture is downloaded once and ads show without a connection.
 */
using System.IO;
using UnityEngine;

namespace QuaroLor
{
    public static class PictureCache
    {
        private static string _folder;

        public static void Init()
        {
            _folder = Path.Combine(Application.persistentDataPath, "QuaroLor");
            Directory.CreateDirectory(_folder);
        }

        public static bool Has(string picture)
        {
            return File.Exists(PathOf(picture));
        }

        public static void Save(string picture, byte[] data)
        {
            File.WriteAllBytes(PathOf(picture), data);
        }

        /// <summary>
        /// The cached picture as a texture, or null when it is not cached or not an image.
        /// </summary>
        public static Texture2D Load(string picture)
        {
            if (!Has(picture))
            {
                return null;
            }

            var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            return texture.LoadImage(File.ReadAllBytes(PathOf(picture))) ? texture : null;
        }

        private static string PathOf(string picture)
        {
            return Path.Combine(_folder, Path.GetFileName(picture));
        }
    }
}
