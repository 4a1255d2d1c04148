/*
 * Shared base for the test classes. Its constructor resets Host and writes every static field of
 * the game assembly back to the value captured when Scene was first used. Its helpers create
 * objects, advance frames and query animation and GUI records. Test parallelization is off because
 * each constructor rewrites these shared statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty stand-in scene and the game's statics as a fresh load has them.
public abstract class Scene
{
	protected const float Dt = 0.02f;

	static readonly Dictionary<FieldInfo, object> fresh = typeof(character).Assembly.GetTypes()
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.ToDictionary(f => f, f => f.GetValue(null));

	protected Scene()
	{
		Host.Reset();
		foreach (KeyValuePair<FieldInfo, object> f in fresh) f.Key.SetValue(null, f.Value);
	}

	protected static Transform At(float x, float y, float z, string name = "object")
	{
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, z);
		return t;
	}

	protected static T Put<T>(Transform t) where T : Component { return t.gameObject.AddComponent<T>(); }

	/// <summary>
	/// Rounds to whole frames, so Run(1) is 50 frames and Run(0.1f) is 5.
	/// </summary>
	protected static void Run(float seconds) { Host.Frame(Dt, (int)Math.Round(seconds / Dt)); }

	protected static string Playing(Component c)
	{
		foreach (AnimationState s in c.animation) if (s.enabled) return s.name;
		return null;
	}

	protected static bool Shown(string text) { return GUI.record.Any(r => r.text == text); }

	// Releases the left button over the button drawn with this text, for one frame.
	protected static void Click(string text)
	{
		Rect r = GUI.record.Last(e => e.kind == "Button" && e.text == text).rect;
		// GUI rects count y from the top and the mouse counts y from the bottom. A rect (10, 20,
		// 100, 40) on a 320-high screen is therefore clicked at (60, 280).
		Input.mousePosition = new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0);
		Input.SetMouseButtonUp(0);
		Host.Frame(Dt);
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but was " + actual);
	}

	protected static void Near(Quaternion expected, Quaternion actual)
	{
		// Comparing rotated forward and up vectors treats q and -q as the same rotation.
		Near(expected * Vector3.forward, actual * Vector3.forward);
		Near(expected * Vector3.up, actual * Vector3.up);
	}
}
