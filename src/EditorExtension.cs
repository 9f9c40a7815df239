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
		// The extra +1 pixel makes each step slightly larger than 1/width, so exactly width
		// samples fit below 1. Example: texture 100 wide, width 10 gives 0.101, sampling at
		// 0.0505, 0.1515 … 0.9595.
		var stepX = ((texture.width + 1f) / width) / texture.width;
		var stepY = ((texture.height + 1f) / height) / texture.height;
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
