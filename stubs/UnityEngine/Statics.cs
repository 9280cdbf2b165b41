// Stands in for UnityEngine's small statics: Time, Screen, Camera, Input, Resources, Application, Debug.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Static time, input, screen and application state, fed by EngineHost each frame.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 1280;

		/// <summary>
		/// Takes effect at once here; Unity applies it when the frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	// Nothing is drawn here: a screen point is the world point.
	public sealed class Camera
	{
		public static Camera main { get; } = new Camera();

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public static class Input
	{
		internal static Vector3 next_position;
		internal static bool next_held;
		static Vector3 position;
		static Vector3 move;
		static bool held, down, up;

		public static Vector3 mousePosition
		{
			get { return position; }
		}

		public static DeviceOrientation deviceOrientation
		{
			get { return DeviceOrientation.Portrait; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static float GetAxis(string axisName)
		{
			if(axisName == "Mouse X")
				return move.x;
			if(axisName == "Mouse Y")
				return move.y;
			return 0;
		}

		internal static void Next()
		{
			down = next_held && !held;
			up = !next_held && held;
			held = next_held;
			move = next_position - position;
			position = next_position;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return EngineHost.Resource(path);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = EngineHost.Resource(path);
			return (object)asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string loadedLevelName
		{
			get { return EngineHost.sceneName; }
		}

		public static void LoadLevel(string name)
		{
			EngineHost.RequestLoad(name);
		}

		public static void Quit()
		{
			EngineHost.quit = true;
		}

		/// <summary>
		/// Only prints the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("open url: " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}
}
