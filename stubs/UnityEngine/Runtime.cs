// Stand-in for Unity's runtime services: simulated Time, Input, Debug, the coroutine yield
// instructions, scenes, Application, PlayerPrefs, Resources, QualitySettings, LayerMask and IMGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>One frame is 1/60 s of (simulated) real time.</summary>
		public const float FrameLength = 1f / 60f;
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = FrameLength * timeScale;
			time += deltaTime;
			realtimeSinceStartup += FrameLength;
		}
	}

	public enum KeyCode { Escape, Menu }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void NextFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine(e); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		private static string dataPath;
		public static bool isQuitting { get; internal set; }
		public static string persistentDataPath
		{
			// Defaults to a folder under the system temp path, unlike Unity, whose path depends on
			// the platform and the player's settings.
			get { return dataPath ?? (dataPath = Path.Combine(Path.GetTempPath(), "TankMission")); }
			internal set { dataPath = value; }
		}
		/// <summary>
		/// Only sets isQuitting, unlike a Unity player, which shuts down.
		/// </summary>
		public static void Quit() { isQuitting = true; }
	}

	/// <summary>Preferences, kept as lines of "key=value" in a file under persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int i = line.IndexOf('=');
							if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return values;
			}
		}
		internal static void Reload() { values = null; }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
		/// <summary>
		/// Each call writes the whole file at once, unlike Unity, which writes on PlayerPrefs.Save
		/// or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		internal static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>A registered asset, or a text asset read from the file whose path without its extension matches.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (assets.TryGetValue(path, out Object asset)) return asset as T;
			// Any other type that is not registered gives null, unlike Unity, which loads assets
			// of every type from Resources folders.
			if (typeof(T) != typeof(TextAsset)) return null;
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}
	}

	public enum ShadowQuality { Disable, All }

	public static class QualitySettings
	{
		public static ShadowQuality shadows = ShadowQuality.All;
	}

	public struct LayerMask
	{
		internal static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) { return names.IndexOf(layerName); }
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	/// <summary>IMGUI: a button is pressed in the frame after the host presses its label; what is drawn can be read back.</summary>
	public static class GUI
	{
		internal static readonly HashSet<string> pressed = new HashSet<string>();
		private static readonly HashSet<string> clicks = new HashSet<string>();
		internal static readonly List<string> drawn = new List<string>();

		internal static void BeginFrame()
		{
			drawn.Clear();
			clicks.Clear();
			clicks.UnionWith(pressed);
			pressed.Clear();
		}
		public static bool Button(Rect position, string text)
		{
			drawn.Add("[" + text + "]");
			return clicks.Remove(text.Trim());
		}
		public static string TextField(Rect position, string text)
		{
			drawn.Add(text);
			return text;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, GUIStyle style) { GUI.drawn.Add(text); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveBuildIndex }; }
		public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadScene(sceneBuildIndex); }
	}
}
