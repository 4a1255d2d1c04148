// A plain stand-in for the Unity engine: objects, components and the scene they live in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// Only a null reference converts to false here, while Unity's operator also gives false
		/// for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null) AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			// As Unity's serializer does, public arrays, strings and styles start empty, not null.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.GetValue(c) == null) {
					if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle());
				}
			components.Add(c);
			if (c is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// Matches the name exactly against every object in the scene. Unity's Find skips inactive
		/// objects and also accepts a slash-separated hierarchy path.
		/// </summary>
		public static GameObject Find(string name) { return Host.objects.FirstOrDefault(o => o.name == name); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine)
		{
			Host.Resume(new Host.Routine { body = routine });
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform parentT;
		public Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world pose, as Unity's SetParent does.
		public Transform parent {
			get { return parentT; }
			set { Vector3 p = position; Quaternion r = rotation; parentT = value; position = p; rotation = r; }
		}

		public Vector3 position {
			get { return parentT ? parentT.position + parentT.rotation * localPosition : localPosition; }
			set { localPosition = parentT ? parentT.rotation.inverse * (value - parentT.position) : value; }
		}

		public Quaternion rotation {
			get { return parentT ? parentT.rotation * localRotation : localRotation; }
			set { localRotation = parentT ? parentT.rotation.inverse * value : value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformDirection(Vector3 v) { return rotation * v; }

		// Every caller looks with world up, so the roll is always level.
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.magnitude > 1e-5f) rotation = Quaternion.LookRotation(dir);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Transform target) { LookAt(target.position); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.Around(axis, angle);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;

		/// <summary>
		/// Picks the first enabled Camera in creation order, while Unity's Camera.main is the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Host.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); } }
		public static Camera mainCamera { get { return main; } }

		// Pixels from the bottom-left; z is the depth along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.rotation.inverse * (p - transform.position);
			float w = Screen.width, h = Screen.height;
			// The perspective case uses a fixed 60-degree vertical field of view, which is Unity's
			// default, and nothing here can change it.
			float halfH = orthographic ? orthographicSize : l.z * (float)Math.Tan(Math.PI / 6);
			return new Vector3(w / 2 + l.x / (halfH * w / h) * w / 2, h / 2 + l.y / halfH * h / 2, l.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length) Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }
	public class Font : Object { }

	public class AudioSource : Behaviour
	{
		public bool loop, playOnAwake;
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets isPlaying, which then stays true. Unity plays the clip and clears isPlaying
		/// when a clip that does not loop has ended.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class CharacterController : Behaviour
	{
		// Host side: the ground the controller stands on; negative infinity is open water.
		public float floor = 0;

		public void Move(Vector3 motion)
		{
			if (!enabled) return;
			Vector3 p = transform.position + motion;
			if (p.y < floor) p.y = floor;
			transform.position = p;
		}
	}

	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float speed = 1, time, length = 1;
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public WrapMode wrapMode;

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		public void Play(string name)
		{
			AnimationState s = states.FirstOrDefault(a => a.name == name);
			// An unknown name makes a new state here, while Unity's Play does nothing and returns
			// false for a clip the component lacks.
			if (s == null) states.Add(s = new AnimationState { name = name, wrapMode = wrapMode });
			foreach (AnimationState other in states) if (other != s) other.enabled = false;
			if (!s.enabled) { s.enabled = true; s.time = 0; }
		}

		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states) if (s.enabled) {
				s.time += dt * s.speed;
				if (s.wrapMode != WrapMode.Loop && s.time >= s.length) s.enabled = false;
			}
		}
	}

	public enum WrapMode { Default, Once, Loop }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum TouchPhase { Began, Moved, Ended }
	public enum KeyCode { None, JoystickButton0 }
	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
	public enum ScreenOrientation { LandscapeLeft, LandscapeRight }
	public enum TextAnchor { MiddleCenter }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
