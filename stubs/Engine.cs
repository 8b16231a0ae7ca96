// Stand-in for the game engine's runtime: the frame loop that sends the messages, runs coroutines,
// steps 2D physics and loads scenes from builders registered by name; time, input, settings and
// platform calls. Engine is the host's entry (host/ and the tests drive the game through it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> builtObjects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static int frame;
		internal static double unscaledTime;
		internal static int drawCalls, lastDrawCalls;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(GameObject, string)> mouseEvents = new List<(GameObject, string)>();
		static string pendingLevel;
		static float fixedTime;

		/// <summary>Every line the engine printed: scene loads, errors, URLs, ads, quit.</summary>
		public static readonly List<string> Printed = new List<string>();
		/// <summary>The exceptions that messages and coroutines threw, as printed.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitCalled { get; internal set; }

		public static void Print(string line)
		{
			Printed.Add(line);
			Console.WriteLine(line);
		}

		internal static void ReportError(Exception e)
		{
			string where = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
			Errors.Add(e.GetType().Name + ": " + e.Message + where);
			Print("error: " + Errors[Errors.Count - 1]);
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Unloads every object not kept by DontDestroyOnLoad and runs the scene's builder;
		/// what it made gets Awake and OnEnable once it has finished.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed) DestroyNow(go);
			Application.loadedLevelName = name;
			Print("scene " + name);
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			GameObject[] built = builtObjects.ToArray();
			builtObjects.Clear();
			foreach (GameObject go in built)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) if (!c.awoken) Awaken(c);
		}

		internal static void RequestLoad(string name) { pendingLevel = name; }

		/// <summary>Ends the world: every object, kept or not, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.destroyed) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			mouseEvents.Clear();
			pendingLevel = null;
			Errors.Clear();
			Printed.Clear();
			QuitCalled = false;
			Input.Clear();
			Time.timeScale = 1f;
			Time.time = 0f;
			fixedTime = 0f;
			unscaledTime = 0;
			Physics2D.Reset();
			PlayerPrefs.Reload();
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Round(seconds * Application.FrameRate);
			for (int i = 0; i < frames && !QuitCalled; i++) Frame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitCalled; i++) Frame();
		}

		static GameObject Clickable(string name)
		{
			foreach (GameObject go in objects)
				if (go.name == name && !go.destroyed && go.activeInHierarchy)
				{
					Collider c = go.GetComponent<Collider>();
					if (c != null && c.enabled) return go;
				}
			return null;
		}

		/// <summary>Points at the named object and clicks it, within one frame.</summary>
		public static bool Click(string name)
		{
			GameObject go = Clickable(name);
			if (go == null) return false;
			Input.mousePosition = Camera.WorldToScreen(go.transform.position);
			Input.mouseHeld = true;
			mouseEvents.Add((go, "OnMouseDown"));
			mouseEvents.Add((go, "OnMouseUp"));
			mouseEvents.Add((go, "OnMouseUpAsButton"));
			Frame();
			Input.mouseHeld = false;
			return true;
		}

		/// <summary>Presses on the named slider, moves the pointer to world x for half a second, lets go.</summary>
		public static bool Drag(string name, float worldX)
		{
			GameObject go = Clickable(name);
			if (go == null) return false;
			Input.mousePosition = Camera.WorldToScreen(go.transform.position);
			Input.mouseHeld = true;
			mouseEvents.Add((go, "OnMouseDown"));
			Vector3 target = go.transform.position;
			target.x = worldX;
			int frames = Application.FrameRate / 2;
			for (int i = 0; i < frames; i++)
			{
				if (i == 1) Input.mousePosition = Camera.WorldToScreen(target);
				mouseEvents.Add((go, "OnMouseDrag"));
				Frame();
			}
			mouseEvents.Add((go, "OnMouseUp"));
			Frame();
			Input.mouseHeld = false;
			return true;
		}

		public static void PressKey(KeyCode key)
		{
			Input.keysDown.Add(key);
			Frame();
		}

		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		/// <summary>Holds a touch on the named object, following it, until Untouch.</summary>
		public static bool Touch(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) return false;
			Input.touchTarget = go;
			Input.touchPhase = TouchPhase.Began;
			return true;
		}

		public static void Untouch()
		{
			if (Input.touchTarget != null) Input.touchPhase = TouchPhase.Ended;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.gameObject.activeInHierarchy) b.SendMessage("OnApplicationPause", paused);
		}

		/// <summary>What a person would see and hear now.</summary>
		public static List<string> Show()
		{
			var lines = new List<string> { "scene " + Application.loadedLevelName };
			CultureInfo inv = CultureInfo.InvariantCulture;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				Renderer r = go.GetComponent<Renderer>();
				if (r == null || !r.enabled || r.visibleAlpha <= 0f) continue;
				TextMesh tm = go.GetComponent<TextMesh>();
				string text = tm == null ? "" : " \"" + (tm.text ?? "").Replace("\n", "|") + "\"";
				Vector3 p = go.transform.position;
				lines.Add(string.Format(inv, "{0} [{1}]{2} at ({3:0.0}, {4:0.0})", go.name, r.sharedMaterial == null ? "none" : r.sharedMaterial.name, text, p.x, p.y));
			}
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is AudioSource a && a.audible)
						lines.Add(string.Format(inv, "sound {0} {1} volume {2:0.00} pitch {3:0.00}", go.name, a.clip.name, a.volume, a.pitch));
			lines.Add("drawn " + lastDrawCalls + " meshes");
			return lines;
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.destroyPending)
					foreach (Component c in go.components) if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
			return list;
		}

		static bool Running(MonoBehaviour b)
		{
			return b.started && b.enabled && !b.destroyed && !b.destroyPending && !b.gameObject.destroyPending && b.gameObject.activeInHierarchy;
		}

		static void Frame()
		{
			frame++;
			float dt = 1f / Application.FrameRate;
			unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			// Start, once, before the first Update; again for what those Starts made.
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour b in Behaviours())
					if (!b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy && !b.destroyPending)
					{
						any = true;
						b.CallStart();
					}
			}

			float frameDelta = Time.deltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours()) if (Running(b)) b.SendMessage("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			Input.UpdateTouch();
			var events = mouseEvents.ToArray();
			mouseEvents.Clear();
			foreach ((GameObject go, string message) in events)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b && b.enabled) b.SendMessage(message);

			drawCalls = 0;
			foreach (MonoBehaviour b in Behaviours().Where(Running).ToList())
				if (Running(b)) b.SendMessage("Update");

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.steppedFrame != frame && Time.time >= c.resumeAt) c.Step();
			}
			coroutines.RemoveAll(c => c.done);

			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is AudioSource a) a.Advance(dt);

			lastDrawCalls = drawCalls;
			Input.EndFrame();
			Object[] destroyed = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in destroyed) DestroyNow(o);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void Awaken(Component c)
		{
			c.awoken = true;
			c.OnAwake();
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) b.OnBecameEnabled();
		}

		/// <summary>The object has just become active: Awake on the first time, OnEnable.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Transform t in go.transform.Descendants(true))
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (!c.awoken) Awaken(c);
					else if (c is Behaviour b && b.enabled) b.OnBecameEnabled();
				}
			}
		}

		/// <summary>The object is about to become inactive: OnDisable, its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Transform t in go.transform.Descendants(true))
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is Behaviour b && b.enabled && b.awoken) b.OnBecameDisabled();
				foreach (Coroutine c in coroutines) if (c.owner.gameObject == t.gameObject) c.done = true;
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				foreach (Transform t in go.transform.Descendants(true))
				{
					foreach (Component c in t.gameObject.components.ToArray()) if (c is MonoBehaviour b && b.awoken) b.SendMessage("OnDestroy");
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.SetParentLocal(null);
			}
			else
			{
				var c = (Component)o;
				if (c is Behaviour b && b.enabled && b.awoken && c.gameObject.activeInHierarchy) b.OnBecameDisabled();
				if (c is MonoBehaviour m && m.awoken) m.SendMessage("OnDestroy");
				foreach (Coroutine r in coroutines) if (r.owner == c) r.done = true;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Advances by exactly one frame's time per stepped frame, not by wall-clock time as in
		/// Unity, so it moves only while the host runs frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
	}

	/// <summary>
	/// Only three keys exist here, unlike Unity's full KeyCode list, so a key command naming any
	/// other key is rejected.
	/// </summary>
	public enum KeyCode { Escape, Return, Space }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseHeld;
		internal static GameObject touchTarget;
		internal static TouchPhase touchPhase;
		static Touch touch;

		public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);

		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool anyKeyDown { get { return keysDown.Count > 0; } }
		/// <summary>
		/// Only the left button is reported, and only while a Click or Drag holds it; Unity reports
		/// every mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static int touchCount { get { return touchTarget == null ? 0 : 1; } }
		/// <summary>
		/// The index is ignored and at most one touch exists, unlike Unity's multi-touch list.
		/// </summary>
		public static Touch GetTouch(int index) { return touch; }

		internal static void UpdateTouch()
		{
			if (touchTarget == null) return;
			touch.phase = touchPhase;
			if (!touchTarget.destroyed) touch.position = Camera.WorldToScreen(touchTarget.transform.position);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			if (touchPhase == TouchPhase.Ended) touchTarget = null;
			else if (touchPhase == TouchPhase.Began) touchPhase = TouchPhase.Stationary;
		}

		internal static void Clear()
		{
			axes.Clear();
			keysDown.Clear();
			mouseHeld = false;
			touchTarget = null;
			mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720, unlike Unity, which reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum SystemLanguage { English, Danish, Polish, Russian, Swedish, Unknown }

	public static class Application
	{
		public static int targetFrameRate = 60;
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// A targetFrameRate of zero or below gives 60 steps a second here, and every frame lasts
		/// exactly 1/FrameRate of game time.
		/// </summary>
		internal static int FrameRate { get { return targetFrameRate > 0 ? targetFrameRate : 60; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		/// <summary>
		/// Only sets the flag and prints; the host loop, RunSeconds and RunFrames stop on the flag,
		/// whereas Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Engine.QuitCalled = true;
			Engine.Print("quit");
		}

		/// <summary>
		/// Only prints the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("open URL " + url); }

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Taken from the LANG variable's prefix, unlike Unity, which asks the operating
				// system. The codes must stay in the enum's order: "pl_PL" gives index 2, Polish,
				// and no match gives Unknown.
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				string[] codes = { "en", "da", "pl", "ru", "sv" };
				int i = Array.FindIndex(codes, c => lang.StartsWith(c, StringComparison.Ordinal));
				return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Here the value is the lower-case hex SHA-1 of the machine name, so it is the
				// same on every run on one machine.
				using (var sha = System.Security.Cryptography.SHA1.Create())
					return Convert.ToHexString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
			}
		}
	}

	/// <summary>Settings kept in a plain text file: PLAYERPREFS_FILE, or one in the home folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath
		{
			get
			{
				// Unlike Unity's platform storage, values live in one key=value text file that is
				// read on first access. Lines with no '=' after their first character are skipped.
				return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".speedway-playerprefs");
			}
		}

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
					}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			// Rewrites the whole file. Until this call, set values exist only in memory, and
			// quitting here does not save them as Unity does.
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}
}
