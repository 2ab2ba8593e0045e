// Stand-in for the Unity 4 engine, which can't be had here: only the members that the game, the
// example and the tests call, doing the plain thing. No rendering or sound (AudioSource logs);
// colliders are spheres. Engine is the stand-in's own frame loop, Unity's part in a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name;
	internal virtual GameObject owner => null;

	// False for null and for whatever belongs to a destroyed GameObject.
	public static implicit operator bool(Object o)
	{
		return o != null && (o.owner == null || Engine.objects.Contains(o.owner));
	}

	/// <summary>
	/// Unlike Unity, which also copies child objects and the scale, this copy gets a fresh
	/// Transform (scale 1) and no children. Its components are copied field by field, so references
	/// stay pointed at the original's objects.
	/// </summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		var from = original.owner;
		var copy = new GameObject(from.name + "(Clone)") { tag = from.tag };
		copy.transform.rotation = rotation;
		copy.transform.position = position;
		foreach (var component in from.components.Skip(1))
		{
			var clone = (Component)component.MemberwiseClone();
			clone.gameObject = copy;
			if (clone is MonoBehaviour behaviour)
				behaviour.started = false;
			copy.components.Add(clone);
		}
		copy.SendMessage("OnEnable");
		return original is GameObject ? copy : (Object)copy.GetComponent(original.GetType());
	}

	/// <summary>
	/// Unity defers destruction to the end of the frame, destroys only the given component, and
	/// takes the children along. This stub removes the whole owning GameObject at once and leaves
	/// its children in the scene.
	/// </summary>
	public static void Destroy(Object obj)
	{
		Engine.objects.Remove(obj.owner);
	}
}

public sealed class GameObject : Object
{
	internal List<Component> components = new List<Component>();
	bool activeSelf = true;
	public string tag = "Untagged";
	public Transform transform => (Transform)components[0];
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	internal override GameObject owner => this;

	public GameObject(string name)
	{
		this.name = name;
		components.Add(new Transform { gameObject = this });
		Engine.objects.Add(this);
	}

	/// <summary>
	/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
	/// behaviours.
	/// </summary>
	public void SetActive(bool value) { activeSelf = value; }

	/// <summary>
	/// Unity calls Awake and then OnEnable on a new component; this stub never calls Awake.
	/// </summary>
	public T AddComponent<T>() where T : Component, new()
	{
		var component = new T { gameObject = this };
		components.Add(component);
		if (activeInHierarchy)
			Engine.Call(component, "OnEnable");
		return component;
	}

	public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
	public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

	public static GameObject FindWithTag(string tag)
	{
		return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public void SendMessage(string methodName, object value = null)
	{
		foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
			Engine.Call(behaviour, methodName, value);
	}
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public new string name => gameObject.name;
	public string tag => gameObject.tag;
	public Renderer renderer => GetComponent<Renderer>();
	public AudioSource audio => GetComponent<AudioSource>();
	internal override GameObject owner => gameObject;
	public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool started;
}

// A child's position is its parent's plus its own; rotation and scale are not inherited.
public class Transform : Component
{
	Transform parentTransform;
	public Vector3 localPosition;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1, 1, 1);
	public Quaternion localRotation => rotation;

	public Vector3 position
	{
		get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
		set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
	}

	public Transform parent
	{
		get { return parentTransform; }
		set { var worldPosition = position; parentTransform = value; position = worldPosition; }
	}

	/// <summary>
	/// Moves along world axes, unlike Unity's default, which moves relative to the object's own
	/// rotation.
	/// </summary>
	public void Translate(Vector3 translation) { position += translation; }
	public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
}

public struct Vector3
{
	public float x, y, z;
	public static readonly Vector3 zero = new Vector3(0, 0, 0), forward = new Vector3(0, 0, 1);
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public float magnitude => (float)Math.Sqrt(Dot(this, this));
	/// <summary>
	/// A zero vector becomes NaN here; Unity sets a vector too short to normalize to zero.
	/// </summary>
	public void Normalize() { this = this / magnitude; }
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector / vector.magnitude * maxLength : vector;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
}

public struct Quaternion
{
	public float x, y, z, w;
	public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	/// <summary>
	/// t is not clamped here, while Unity's Slerp clamps it to 0..1.
	/// </summary>
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
	{
		float cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = cos < 0 ? -1 : 1;
		double angle = Math.Acos(Math.Min(1, cos * sign)), sin = Math.Sin(angle);
		float wa = sin < 1e-5 ? 1 - t : (float)(Math.Sin((1 - t) * angle) / sin);
		float wb = sign * (sin < 1e-5 ? t : (float)(Math.Sin(t * angle) / sin));
		return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
	}
}

public struct Color
{
	public float r, g, b, a;
	public static readonly Color white = new Color(1, 1, 1);
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color32(Color c) => new Color32((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255));
}

public struct Color32
{
	public byte r, g, b, a;
	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

	public static Color32 Lerp(Color32 a, Color32 b, float t)
	{
		t = Mathf.Clamp01(t);
		return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
	}
}

public static class Mathf
{
	public static int FloorToInt(float f) => (int)Math.Floor(f);
	public static float Abs(float f) => Math.Abs(f);
	public static float Clamp01(float value) => Math.Max(0f, Math.Min(1f, value));
}

public static class Random
{
	static System.Random generator = new System.Random();
	public static int Range(int min, int max) => generator.Next(min, max);
	public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
}

public static class Time
{
	public const float deltaTime = 0.02f;
}

public static class Debug
{
	public static void Log(object message) { Console.WriteLine(message); }
	public static void LogError(object message) { Console.WriteLine("Error: " + message); }
}

public enum KeyCode { Return = 13 }

public static class Input
{
	// The keys the host holds down; it fills this in place of a keyboard.
	public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
	public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
}

public static class Application
{
	// Set by Quit for the host, which ends its frame loop.
	public static bool quitAsked;
	public static void Quit() { quitAsked = true; }
}

public class Material
{
	public Color color = Color.white;
}

public class Renderer : Behaviour
{
	public Material material = new Material();
	/// <summary>
	/// This is the same object as material. In Unity, material gives the renderer its own copy,
	/// separate from sharedMaterial.
	/// </summary>
	public Material sharedMaterial => material;
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
	public AudioClip clip;
	public bool isPlaying;
	public void Play() { isPlaying = true; Debug.Log(name + " plays " + (clip ? clip.name : "no clip")); }
	public void Stop() { isPlaying = false; Debug.Log(name + " stops"); }
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("Playing " + clip.name + " at z " + position.z); }
}

public class TextMesh : Component
{
	public string text;
}

public class Collider : Component
{
	public float radius = 0.5f;
	public bool isTrigger;
}

public class Collision
{
	public Collider collider;
	public ContactPoint[] contacts;
}

public struct ContactPoint
{
	public Collider otherCollider;
}

public struct Ray
{
	public Vector3 origin, direction;
}

public struct RaycastHit
{
	public float distance;
	public Collider collider;
}

public static class Physics
{
	// The nearest collider sphere of an active object that the ray enters from outside.
	public static bool Raycast(Ray ray, out RaycastHit hitInfo)
	{
		hitInfo = new RaycastHit { distance = float.MaxValue };
		foreach (var collider in Engine.Colliders(Engine.Active()))
		{
			var toCentre = collider.transform.position - ray.origin;
			float along = Vector3.Dot(toCentre, ray.direction);
			float halfChord = collider.radius * collider.radius - (Vector3.Dot(toCentre, toCentre) - along * along);
			float distance = along - (float)Math.Sqrt(halfChord);
			if (toCentre.magnitude > collider.radius && along > 0 && halfChord >= 0 && distance < hitInfo.distance)
				hitInfo = new RaycastHit { distance = distance, collider = collider };
		}
		return hitInfo.collider != null;
	}
}

public class RequireComponent : Attribute
{
	/// <summary>
	/// The argument is ignored; Unity adds the required component.
	/// </summary>
	public RequireComponent(Type requiredComponent) { }
}

// The stand-in's own frame loop: Frame runs one 0.02 s frame, Clear empties the scene.
public static class Engine
{
	public static readonly List<GameObject> objects = new List<GameObject>();
	static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

	internal static List<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToList();
	internal static List<Collider> Colliders(List<GameObject> scene) => scene.SelectMany(g => g.components.OfType<Collider>()).ToList();

	public static void Frame()
	{
		var scene = Active();
		Each(scene, "Start");
		Each(scene, "FixedUpdate");
		Contacts(scene);
		Each(scene, "Update");
	}

	public static void Clear()
	{
		objects.Clear();
		touching.Clear();
		Input.keysHeld.Clear();
		Application.quitAsked = false;
	}

	static void Each(List<GameObject> scene, string method)
	{
		foreach (var behaviour in scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
		{
			if (!behaviour.enabled || !behaviour || !behaviour.gameObject.activeInHierarchy || (method == "Start") == behaviour.started)
				continue;
			behaviour.started = true;
			Call(behaviour, method);
		}
	}

	// Spheres that begin to overlap touch; a pair with a trigger gets trigger messages.
	static void Contacts(List<GameObject> scene)
	{
		var colliders = Colliders(scene);
		var now = new HashSet<Tuple<Collider, Collider>>(from a in colliders
			from b in colliders.Skip(colliders.IndexOf(a) + 1)
			where a.gameObject != b.gameObject && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius
			select Tuple.Create(a, b));
		foreach (var pair in now.Except(touching).ToList())
			Touch(pair.Item1, pair.Item2, "Enter");
		foreach (var pair in touching.Except(now).Where(p => p.Item1 && p.Item2).ToList())
			Touch(pair.Item1, pair.Item2, "Exit");
		touching = now;
	}

	static void Touch(Collider a, Collider b, string phase)
	{
		foreach (var to in new[] { a, b })
		{
			var other = to == a ? b : a;
			if (a.isTrigger || b.isTrigger)
				to.gameObject.SendMessage("OnTrigger" + phase, other);
			else
				to.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = other, contacts = new[] { new ContactPoint { otherCollider = other } } });
		}
	}

	internal static void Call(Component target, string method, object arg = null)
	{
		var found = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (found != null)
			found.Invoke(target, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : new[] { arg }, null);
	}
}
