// Stand-in for Unity's time, input, PlayerPrefs, Application and WWW; the host sets time and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, time, fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public enum KeyCode { None, UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D, Mouse0, Mouse1, Mouse2 }

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) => held.Contains(key);
		// Names as Unity's: "up", "w".
		public static bool GetKey(string name) => GetKey(Enum.Parse<KeyCode>(name.Length > 1 ? name + "Arrow" : name, true));
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);

		public static void Press(KeyCode key) { held.Add(key); down.Add(key); }
		public static void Release(KeyCode key) { held.Remove(key); up.Add(key); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			axes.Clear();
			mouseScrollDelta = Vector2.zero;
		}
	}

	// Kept in prefs.txt under the persistent data path, a key and its value a line.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file;

		static Dictionary<string, string> Prefs()
		{
			var f = Path.Combine(Application.persistentDataPath, "prefs.txt");
			if (f != file)
			{
				file = f;
				prefs = File.Exists(f) ? File.ReadAllLines(f).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return prefs;
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key) => Prefs().ContainsKey(key);
		public static void DeleteKey(string key) { Prefs().Remove(key); Save(); }
		public static int GetInt(string key) => int.Parse(Prefs().GetValueOrDefault(key, "0"));
		public static string GetString(string key) => Prefs().GetValueOrDefault(key, "");
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		/// <summary>
		/// Every set rewrites the whole file at once in this stub, unlike Unity, which keeps
		/// changes in memory until PlayerPrefs.Save or the game quits.
		/// </summary>
		public static void SetString(string key, string value) { Prefs()[key] = value; Save(); }
	}

	public enum SystemLanguage { English, Russian, Unknown }

	public static class Application
	{
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ball_game");
		public static string streamingAssetsPath = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS") ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static bool hasQuit;

		// The machine's locale, as LANG gives it.
		public static SystemLanguage systemLanguage
		{
			get
			{
				var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("ru") ? SystemLanguage.Russian : lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}

		/// <summary>
		/// Quitting only raises hasQuit in this stub, unlike Unity, where Quit closes the running
		/// player.
		/// </summary>
		public static void Quit() => hasQuit = true;
	}

	// Reads file:// addresses and plain paths.
	public class WWW : IDisposable
	{
		public byte[] bytes;
		public string error;

		/// <summary>
		/// The file is read at once in the constructor, so bytes or error are already set on
		/// return; Unity's WWW fills them when its download completes and can also fetch web
		/// addresses.
		/// </summary>
		public WWW(string url)
		{
			try { bytes = File.ReadAllBytes(url.StartsWith("file://") ? url[7..] : url); }
			catch (Exception e) { error = e.Message; }
		}

		public Texture2D texture => new Texture2D(bytes);
		public void Dispose() { }
	}

	public class Texture2D : Object
	{
		public int width = 8, height = 8;

		// A PNG gives its size from its header; anything else is Unity's 8x8 error texture.
		internal Texture2D(byte[] data)
		{
			if (data != null && data.Length > 24 && data[1] == 'P')
			{
				width = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
				height = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		/// <summary>
		/// The pivot argument is dropped in this stub, while Unity keeps it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}
}
