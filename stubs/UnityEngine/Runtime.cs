// Stand-in for the Unity engine: time, input (with the host's setters), player prefs, the data path and the log.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, realNow;
		internal static bool inFixed;
		static float scaledDelta;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime { get => inFixed ? fixedDeltaTime : scaledDelta; internal set => scaledDelta = value; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float time => (float)now;
	}

	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), current = new HashSet<string>(), previous = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// Returns the value the host last set, with none of the smoothing or dead zone that
		/// Unity's input manager applies.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

		public static bool GetButtonDown(string buttonName) => current.Contains(buttonName) && !previous.Contains(buttonName);

		public static bool GetButtonUp(string buttonName) => !current.Contains(buttonName) && previous.Contains(buttonName);

		// Host side: hold or release a button, from the next frame on.
		public static void SetButton(string buttonName, bool down)
		{
			if (down)
				held.Add(buttonName);
			else
				held.Remove(buttonName);
		}

		// Host side: set an axis.
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		internal static void Advance()
		{
			previous = current;
			current = new HashSet<string>(held);
		}

		internal static void Reset()
		{
			held.Clear();
			current.Clear();
			previous.Clear();
			axes.Clear();
		}
	}

	/// <summary>
	/// Keeps ints only, in memory for this process; Unity also stores floats and strings and writes
	/// them to disk.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value) => ints[key] = value;

		public static void DeleteAll() => ints.Clear();
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "platformer-data");

		// The setter is the host's: the folder for settings and progress.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set => dataPath = value;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);

		public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
	}
}
