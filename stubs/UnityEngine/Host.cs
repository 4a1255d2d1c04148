// A plain stand-in for the Unity engine: the host's part, the scene and its frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine
		{
			public IEnumerator body;
			public float resumeAt;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> waiting = new List<Routine>();
		static int frame;

		// Empties the scene and clears time, input, prefs and the GUI record.
		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			waiting.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Input.EndFrame();
			Input.axes.Clear();
			Input.mousePosition = Input.acceleration = Vector3.zero;
			PlayerPrefs.DeleteAll();
			GUI.Clear();
			Application.platform = default(RuntimePlatform);
			Application.loadedLevelName = null;
			Screen.SetResolution(1024, 768, true);
			Screen.orientation = default(ScreenOrientation);
			Random.rng = new System.Random(1);
		}

		// Runs count frames of frameTime seconds each, as Unity's player loop does.
		public static void Frame(float frameTime, int count = 1)
		{
			for (int n = 0; n < count; n++) {
				// Time.time is the time at the start of the frame, so the first frame runs at 0.
				Time.deltaTime = frameTime * Time.timeScale;
				frame++;
				List<MonoBehaviour> live = behaviours.Where(b => b.enabled).ToList();
				foreach (MonoBehaviour b in live) if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
				foreach (MonoBehaviour b in live) if (!b.started) { b.started = true; Send(b, "Start"); }
				Each(live, "Update");
				foreach (Routine r in waiting.ToList()) if (Time.time >= r.resumeAt && frame > r.frame) { waiting.Remove(r); Resume(r); }
				foreach (GameObject o in objects.ToList()) {
					Animation a = o.GetComponent<Animation>();
					if (a && a.enabled) a.Advance(Time.deltaTime);
				}
				Each(live, "LateUpdate");
				GUI.Clear();
				Each(live, "OnGUI");
				Input.EndFrame();
				Time.time += Time.deltaTime;
				Time.realtimeSinceStartup += frameTime;
			}
		}

		static void Each(List<MonoBehaviour> live, string message)
		{
			foreach (MonoBehaviour b in live) if (b.enabled) Send(b, message);
		}

		static void Send(MonoBehaviour b, string message)
		{
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(b, null); return; }
			}
		}

		// Runs the coroutine to its next yield and queues it for when that yield is over.
		internal static void Resume(Routine r)
		{
			if (!r.body.MoveNext()) return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeAt = Time.time + (wait != null ? wait.seconds : 0);
			r.frame = frame;
			waiting.Add(r);
		}
	}
}
