/*
 * Stores a texture as encoded RGB image bytes plus an optional separate alpha channel, and
 * rebuilds a Texture2D on demand. Without alpha, the bytes load straight into an RGB24 texture.
 * With alpha, the RGB pixels are read out, their alpha is replaced from the alpha data according
 * to the stored compression, and the result is written into a new ARGB32 texture.
 */
using System;
using UnityEngine;

namespace DRARITEC.Unity
{
	public class CompactTexture : ScriptableObject
	{
		// Serializable fields

		[SerializeField]
		private int _width;

		[SerializeField]
		private int _height;

		[SerializeField]
		private byte[] _rgbData;

		[SerializeField]
		private byte[] _alphaData;

		[SerializeField]
		private AlphaCompression _alphaCompression;

		public CompactTexture()
		{
		}

		public bool HasAlpha
		{
			get
			{
				// An empty alpha array counts as no alpha.
				return _alphaData != null && _alphaData.Length > 0;
			}
		}

		public AlphaCompression AlphaCompressionType
		{
			get
			{
				return _alphaCompression;
			}
		}

		public int Width
		{
			get { return _width; }
		}

		public int Height
		{
			get { return _height; }
		}

		public Int32 DataSize
		{
			// Total stored bytes of both channels; alpha adds nothing when it is absent.
			get { return _rgbData.Length + (_alphaData != null ? _alphaData.Length : 0); }
		}

		public Texture2D LoadTexture()
		{
			if (HasAlpha)
			{
				var rgbTexture = new Texture2D(_width, _height, TextureFormat.RGB24, false);
				// LoadImage decodes PNG or JPG bytes and can resize the texture to the image's own
				// size; on failure an error is only logged and the texture is still used.
				if (!rgbTexture.LoadImage(_rgbData))
				{
					Debug.LogError("Can't load texture data for '" + name + "'");
				}

				var pixels = rgbTexture.GetPixels32();
				// The temporary texture is destroyed as soon as its pixels are copied; the
				// returned texture is left to the caller.
				DestroyImmediate(rgbTexture);

				DecompressAlpha(pixels);

				var texture = new Texture2D(_width, _height, TextureFormat.ARGB32, false);
				texture.SetPixels32(pixels);
				texture.Apply();

				return texture;
			}
			else
			{
				var tex = new Texture2D(_width, _height, TextureFormat.RGB24, false);
				if (!tex.LoadImage(_rgbData))
				{
					Debug.LogError("Can't load texture data for '" + name + "'");
				}

				return tex;
			}
		}

		private void DecompressAlpha(Color32[] pixels)
		{
			// Zip has no case here, so it reaches the default branch, which logs an error and
			// keeps the alpha from the RGB decode.
			switch (_alphaCompression)
			{
				case AlphaCompression.None:
					DecompressAlphaNone(_width, _height, _alphaData, pixels);
					break;

				case AlphaCompression.Png:
					DecompressAlphaPng(_width, _height, _alphaData, pixels);
					break;

				default:
					Debug.LogError("Unsupported alpha compression type " + _alphaCompression);
					break;
			}
		}

		private static void DecompressAlphaNone(int width, int height, byte[] alpha, Color32[] pixels)
		{
			// Raw alpha holds one byte per pixel in the same order as pixels, so the array needs
			// at least pixels.Length bytes.
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i].a = alpha[i];
			}
		}

		private static void DecompressAlphaPng(int width, int height, byte[] compressed, Color32[] pixels)
		{
			var tex = new Texture2D(width, height, TextureFormat.Alpha8, false);
			if (!tex.LoadImage(compressed))
			{
				Debug.LogError("Can't load alpha channel");
			}

			var alphaPixels = tex.GetPixels32();
			DestroyImmediate(tex);

			for (int i = 0; i < pixels.Length; i++)
			{
				// Only the alpha of each decoded pixel is copied, and both images are read index
				// by index, so they need the same pixel count.
				pixels[i].a = alphaPixels[i].a;
			}
		}

		public enum AlphaCompression
		{
			None = 0,
			Png = 1,
			Zip = 2
		}
	}
}
