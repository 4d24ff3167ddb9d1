// Stand-in for the engine's platform services (UnityEngine): time, log, sound (printed, not
// played), Application, PlayerPrefs kept in a file, Resources, WWW over real HTTP, and the Java
// bridge of the phone (printed; nothing answers it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("[audio] play " + (clip != null ? clip.name : name));
		}
		public void Stop()
		{
			isPlaying = false;
			Console.WriteLine("[audio] stop " + (clip != null ? clip.name : name));
		}
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine(string.Format("[audio] one shot {0} volume {1:0.##}", clip != null ? clip.name : "(none)", volumeScale));
		}
	}

	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, Unknown }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static SystemLanguage systemLanguage { get; internal set; }

		public static void OpenURL(string url) { Console.WriteLine("[app] OpenURL " + url); }
		public static void CaptureScreenshot(string filename) { Console.WriteLine("[app] CaptureScreenshot " + filename); }
	}

	/// <summary>Values kept in a file in persistentDataPath, so they last from one run to the next.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Unload() { values = null; }

		static Dictionary<string, JsonElement> Values {
			get {
				if(values == null) {
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement v;
			return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value); }

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement v;
			return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static void SetString(string key, string value) { Set(key, value); }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public static class Resources
	{
		/// <summary>Loads Resources/path.png shipped beside the game's assembly.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			var tex = new Texture2D(0, 0) { name = path };
			if(typeof(T) != typeof(Sprite) || !File.Exists(file) || !tex.LoadImage(File.ReadAllBytes(file))) return null;
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) as T;
		}
	}

	/// <summary>
	/// A real HTTP GET in the background. WWW_ADDRESS_MAP ("prefix=replacement,...") maps an
	/// address prefix to another, so that a run can point the game's servers at this machine.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<Task> pending = new List<Task>();
		readonly Task task;

		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture {
			get {
				var tex = new Texture2D(0, 0);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public WWW(string url)
		{
			foreach(string pair in (Environment.GetEnvironmentVariable("WWW_ADDRESS_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split('=', 2);
				if(kv.Length == 2 && url.StartsWith(kv[0])) {
					url = kv[1] + url.Substring(kv[0].Length);
					break;
				}
			}
			task = Task.Run(async () => {
				try {
					HttpResponseMessage r = await client.GetAsync(url);
					bytes = await r.Content.ReadAsByteArrayAsync();
					if(!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch(Exception e) {
					error = e.Message;
				}
				isDone = true;
			});
			lock(pending) pending.Add(task);
		}

		/// <summary>The host waits for running requests, so a download ends within its frame.</summary>
		internal static void WaitPending()
		{
			Task[] tasks;
			lock(pending) {
				tasks = pending.ToArray();
				pending.Clear();
			}
			Task.WaitAll(tasks);
		}
	}

	/// <summary>The bridge to the phone's Java side: calls are printed, nothing answers.</summary>
	public class AndroidJavaObject
	{
		protected string javaName;
		public AndroidJavaObject(string javaName) { this.javaName = javaName; }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(javaName + "." + fieldName); }

		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("[java] " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
