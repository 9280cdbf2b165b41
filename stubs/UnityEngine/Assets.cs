// Stands in for UnityEngine's Texture2D, TextureFormat, AudioClip, BoxCollider, DeviceOrientation and the field attributes.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1
	}

	// A pixel buffer, rows bottom first as in Unity.
	public sealed class Texture2D : Object
	{
		int tex_width;
		int tex_height;
		Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			// Format and mipmap are ignored: pixels are kept as float colours with no mip levels,
			// unlike Unity.
			Resize(width, height);
		}

		public int width
		{
			get { return tex_width; }
		}

		public int height
		{
			get { return tex_height; }
		}

		// The screen is blank (nothing renders here): the pixels read are black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for(int y = 0; y < (int)source.height; y++)
			{
				for(int x = 0; x < (int)source.width; x++)
				{
					int tx = destX + x, ty = destY + y;
					if(tx >= 0 && ty >= 0 && tx < tex_width && ty < tex_height)
						pixels[ty * tex_width + tx] = new Color(0, 0, 0, 1);
				}
			}
		}

		/// <summary>
		/// Does nothing, while Unity uploads the changed pixels to the graphics card here.
		/// </summary>
		public void Apply()
		{
		}

		public bool Resize(int width, int height)
		{
			tex_width = Math.Max(0, width);
			tex_height = Math.Max(0, height);
			pixels = new Color[tex_width * tex_height];
			return true;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		public byte[] EncodeToJPG()
		{
			byte[] rgb = new byte[tex_width * tex_height * 3];
			for(int y = 0; y < tex_height; y++)
			{
				for(int x = 0; x < tex_width; x++)
				{
					Color c = pixels[(tex_height - 1 - y) * tex_width + x];
					int i = (y * tex_width + x) * 3;
					rgb[i] = Byte(c.r);
					rgb[i + 1] = Byte(c.g);
					rgb[i + 2] = Byte(c.b);
				}
			}
			using(MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WriteJpg(rgb, tex_width, tex_height, ColorComponents.RedGreenBlue, stream, 75);
				return stream.ToArray();
			}
		}

		static byte Byte(float f)
		{
			return (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);
		}
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	// What a tap hits (see UICamera): size and center in the object's local space.
	public sealed class BoxCollider : Component
	{
		public Vector3 size;
		public Vector3 center;
		public bool enabled = true;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
