// Stands in for the TextureScale script (Unity wiki): resizes a texture in place, bilinear.
using System;
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width, h = tex.height;
		Color[] src = tex.GetPixels();
		Color[] dst = new Color[newWidth * newHeight];
		if(w > 0 && h > 0)
		{
			for(int y = 0; y < newHeight; y++)
			{
				float fy = Math.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0, h - 1);
				int y0 = (int)fy, y1 = Math.Min(y0 + 1, h - 1);
				float ty = fy - y0;
				for(int x = 0; x < newWidth; x++)
				{
					float fx = Math.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0, w - 1);
					int x0 = (int)fx, x1 = Math.Min(x0 + 1, w - 1);
					float tx = fx - x0;
					Color top = Lerp(src[y1 * w + x0], src[y1 * w + x1], tx);
					Color bottom = Lerp(src[y0 * w + x0], src[y0 * w + x1], tx);
					dst[y * newWidth + x] = Lerp(bottom, top, ty);
				}
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}

	static Color Lerp(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}
