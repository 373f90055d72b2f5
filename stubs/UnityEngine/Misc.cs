// Stand-in for Unity's engine (UnityEngine): Time, Screen, Input and touches, Debug, Application, Resources, JsonUtility,
// SceneManager with AsyncOperation, and UnityWebRequest (HttpClient for http(s), file reads for file://).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 1280 by 720 unless the host sets it, unlike Unity, which reports
		/// the real display size.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		internal class Finger { public Touch touch; public readonly List<(TouchPhase phase, Vector2 pos)> queue = new List<(TouchPhase, Vector2)>(); public bool shown; }
		internal static readonly SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
		static Touch[] shown = new Touch[0];

		internal static void Clear () { fingers.Clear(); shown = new Touch[0]; }

		internal static void Queue (int _finger, TouchPhase _phase, Vector2 _pos) {
			if (!fingers.TryGetValue(_finger, out var f)) fingers[_finger] = f = new Finger { touch = { fingerId = _finger } };
			f.queue.Add((_phase, _pos));
		}

		// Each frame a finger shows Began, then Moved (all moves since the last frame), then Ended, else Stationary.
		internal static void Advance () {
			foreach (var id in fingers.Keys.ToList()) {
				var f = fingers[id];
				if (f.shown && f.touch.phase == TouchPhase.Ended && f.queue.Count == 0) { fingers.Remove(id); continue; }
				var t = f.touch;
				t.deltaPosition = Vector2.zero;
				if (f.queue.Count > 0 && f.queue[0].phase == TouchPhase.Began) {
					t.phase = TouchPhase.Began; t.position = f.queue[0].pos; f.queue.RemoveAt(0);
				} else if (f.queue.Count > 0 && f.queue[0].phase == TouchPhase.Moved) {
					Vector2 start = t.position;
					while (f.queue.Count > 0 && f.queue[0].phase == TouchPhase.Moved) { t.position = f.queue[0].pos; f.queue.RemoveAt(0); }
					t.phase = TouchPhase.Moved; t.deltaPosition = t.position - start;
				} else if (f.queue.Count > 0 && f.queue[0].phase == TouchPhase.Ended) {
					t.phase = TouchPhase.Ended; f.queue.RemoveAt(0);
				} else if (!f.shown) { fingers.Remove(id); continue; }
				else t.phase = TouchPhase.Stationary;
				f.touch = t; f.shown = true;
			}
			shown = fingers.Values.Where(f => f.shown).Select(f => f.touch).ToArray();
		}

		public static int touchCount => shown.Length;
		public static Touch GetTouch (int _index) => shown[_index];
		public static Touch[] touches => shown.ToArray();
	}

	public static class Debug {
		public static void Log (object _message) { string s = _message?.ToString() ?? "Null"; Engine.logs.Add(s); Console.WriteLine(s); }
		/// <summary>
		/// Warnings and errors go through the same plain log as Log, unlike Unity, which keeps them
		/// as separate log types.
		/// </summary>
		public static void LogWarning (object _message) => Log(_message);
		public static void LogError (object _message) => Log(_message);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		/// <summary>
		/// The platform is always Android and the editor check always false, unlike Unity, which
		/// reports where it runs.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath => Engine.persistentDataPath;
	}

	public static class Resources {
		public static Object Load (string _path) => Engine.resources.TryGetValue(_path, out var o) ? o : null;
		public static T Load<T> (string _path) where T : Object => Load(_path) as T;
	}

	// Unity's JsonUtility: public fields only (no properties), through System.Text.Json.
	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
		};
		static void FieldsOnly (JsonTypeInfo _info) {
			if (_info.Kind != JsonTypeInfoKind.Object) return;
			foreach (var p in _info.Properties.ToList())
				if (p.AttributeProvider is not FieldInfo f || f.IsDefined(typeof(NonSerializedAttribute))) _info.Properties.Remove(p);
		}
		public static string ToJson (object _obj, bool _pretty = false) =>
			_obj == null ? "" : JsonSerializer.Serialize(_obj, _obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = _pretty });
		public static T FromJson<T> (string _json) => string.IsNullOrEmpty(_json) ? default : JsonSerializer.Deserialize<T>(_json, options);
		public static object FromJson (string _json, Type _type) => string.IsNullOrEmpty(_json) ? null : JsonSerializer.Deserialize(_json, _type, options);
	}

	public class AsyncOperation {
		public bool isDone { get; protected set; }
		public float progress { get; protected set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal Action build;
		bool activated;
		internal virtual void Tick () {
			if (build != null && !activated) {
				progress = Math.Min(0.9f, progress + 0.1f);
				if (progress >= 0.9f - 1e-4f && allowSceneActivation) { activated = true; Engine.pending_scene = build; }
				return;
			}
			if (build != null) { progress = 1; isDone = true; }
			if (isDone) { Engine.operations.Remove(this); completed?.Invoke(this); }
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Scenes load at the start of the next frame, as in Unity.
		public static void LoadScene (string _name) {
			if (Engine.scenes.TryGetValue(_name, out var build)) Engine.pending_scene = build;
			else Debug.LogError("Scene '" + _name + "' couldn't be loaded");
		}
		public static AsyncOperation LoadSceneAsync (string _name) {
			if (!Engine.scenes.TryGetValue(_name, out var build)) { Debug.LogError("Scene '" + _name + "' couldn't be loaded"); return null; }
			var op = new AsyncOperation { build = build };
			Engine.operations.Add(op);
			return op;
		}
	}
}

namespace UnityEngine.Networking {
	public class DownloadHandler {
		public string text { get; internal set; }
		/// <summary>
		/// The bytes are the text encoded again as UTF-8, unlike Unity, which returns the raw bytes
		/// received.
		/// </summary>
		public byte[] data => text == null ? null : System.Text.Encoding.UTF8.GetBytes(text);
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation {
		internal UnityWebRequest request;
		public UnityWebRequest webRequest => request;
		internal override void Tick () { if (request.isDone) { isDone = true; progress = 1; base.Tick(); } }
	}

	public class UnityWebRequest : IDisposable {
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
		Task task;
		public string url { get; set; }
		public string method { get; set; } = "GET";
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone => task != null && task.IsCompleted;
		public Result result => !isDone ? Result.InProgress : error == null ? Result.Success : responseCode >= 400 ? Result.ProtocolError : Result.ConnectionError;
		public bool isNetworkError => isDone && error != null && responseCode < 400;
		public bool isHttpError => responseCode >= 400;
		public UnityWebRequest (string _url) { url = _url; }
		public static UnityWebRequest Get (string _url) => new UnityWebRequest(_url);

		public UnityWebRequestAsyncOperation SendWebRequest () {
			task = Task.Run(Fetch);
			var op = new UnityWebRequestAsyncOperation { request = this };
			Engine.operations.Add(op);
			return op;
		}

		async Task Fetch () {
			try {
				var uri = new Uri(url);
				if (uri.IsFile) { downloadHandler.text = System.IO.File.ReadAllText(uri.LocalPath); responseCode = 200; return; }
				// A timeout of zero becomes 100 seconds here, unlike Unity, where zero means no
				// timeout.
				using var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100));
				// Every http(s) request is sent as a GET whatever method holds, unlike Unity,
				// which sends the set method.
				using var res = await client.GetAsync(uri, cts.Token);
				responseCode = (long)res.StatusCode;
				downloadHandler.text = await res.Content.ReadAsStringAsync();
				if (!res.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
			} catch (Exception e) { error = e.Message; }
		}

		/// <summary>
		/// Disposing does nothing here, unlike Unity, which releases the request's native
		/// resources.
		/// </summary>
		public void Dispose () { }
	}
}
