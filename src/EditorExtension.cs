using UnityEngine;
public static class EditorExtension
{
	public static Sprite[] GetSpritesFromSheet(string assetName, string fileName)
	{
		return null;
	}
	public static void SetReadability(this Texture2D texture, bool readable)
	{
	}
	public static void ResizeImported(this Texture2D texture, int maxTextureSize)
	{
	}
	public static void SetAtlas(this Texture2D texture, string atlasName)
	{
		
	}
	public static System.Collections.Generic.List<Color> GetResizedColors(this Texture2D texture, int width, int height)
	{
		var list = new System.Collections.Generic.List<Color>();
		// Each step is 1/width and the first sample sits half a step in, so exactly width samples
		// fit below 1. Example: width 10 gives 0.1, sampling at 0.05, 0.15 … 0.95.
		var stepX = 1f / width;
		var stepY = 1f / height;
		var offsetY = stepY / 2f;
		// The list is row-major, rows from v=0 upwards.
		while (offsetY < 1)
		{
			var offsetX = stepX / 2f;
			while (offsetX < 1)
			{
				list.Add(texture.GetPixelBilinear(offsetX, offsetY));
				offsetX += stepX;
			}
			offsetY += stepY;
		}
		return list;
	}
}
