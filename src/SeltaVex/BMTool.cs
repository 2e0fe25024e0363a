/*
 * Small helpers: a seedable random number source, a per-device bucket index kept in PlayerPrefs,
 * and a plain one-colour texture.
 */
using UnityEngine;

namespace SeltaVex
{
	public static class BMTool
	{
		static System.Random _random = new System.Random();

		public static int Seed { set { _random = new System.Random(value); } }

		public static int Rand(int min, int maxExclusive)
		{
			return _random.Next(min, maxExclusive);
		}

		// The same device always lands in the same bucket of range.
		public static int GetUniqueIndex(int range)
		{
			if (!PlayerPrefs.HasKey("BM_UniqueIndex"))
			{
				PlayerPrefs.SetInt("BM_UniqueIndex", new System.Random().Next(0, int.MaxValue));
				PlayerPrefs.Save();
			}
			return PlayerPrefs.GetInt("BM_UniqueIndex") % range;
		}

		public static Texture2D CreateDummyTexture(int width, int height, Color color)
		{
			var texture = new Texture2D(width, height);
			var pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
			texture.SetPixels(pixels);
			texture.Apply();
			return texture;
		}
	}
}
