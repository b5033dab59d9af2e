// Stand-in for the Unity engine, not Unity itself: the objects, components and messages that the
// game's scripts use, run headless by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Models objects, game objects, components and coroutines in plain memory, with destroyed
	/// objects comparing equal to null as in Unity.
	/// </summary>
	public class Object
	{
		string m_name;
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		/// <summary>Copies the object with its children and components; references inside the copy point to the copy.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = Clone(source, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var v = f.GetValue(c) as Object;
						if (!(v is null) && map.TryGetValue(v, out var copy)) f.SetValue(c, copy);
					}
			foreach (var b in map.Values.OfType<MonoBehaviour>()) PlayerLoop.Register(b);
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				// MemberwiseClone copies every field, private and unserialized ones too, and
				// leaves lists and arrays shared with the original, while Unity copies only
				// serialized fields and gives the copy its own lists.
				var copy = (Component)c.MemberwiseClone();
				copy.Reset(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
			{
				var childCopy = Clone(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (!(obj is null)) PlayerLoop.destroyQueue.Add((obj, Time.time + t)); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			// Unity keeps only root objects and their components and warns for others; this stub
			// unparents the object instead.
			go.transform.SetParent(null, true);
			go.MoveToScene(PlayerLoop.dontDestroyOnLoad);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return PlayerLoop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal SceneData scene;
		internal bool prefab;
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.Reset(this);
			components.Add(transform);
			MoveToScene(PlayerLoop.activeScene ?? PlayerLoop.dontDestroyOnLoad);
		}

		internal void MoveToScene(SceneData s)
		{
			scene?.roots.Remove(this);
			scene = s;
			if (transform.parent == null) s.roots.Add(this);
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelf || prefab) return false;
				return transform.parent == null ? scene != null && scene.loaded : transform.parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// Only the flag changes here; Unity would also call OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.Reset(this);
			components.Add(c);
			if (c is MonoBehaviour b) PlayerLoop.Register(b);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name)
		{
			// Only an exact name matches here; Unity also accepts a path with slashes.
			return PlayerLoop.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		internal virtual void Reset(GameObject go) { m_gameObject = go; destroyed = false; }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>()
		{
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (var child in transform.children.Where(c => c.gameObject.activeInHierarchy))
			{
				var found = child.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override void Reset(GameObject go) { base.Reset(go); awoken = started = false; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			// Starts even on an inactive object, where Unity refuses with an error.
			if (co.Step()) PlayerLoop.coroutines.Add(co);
			return co;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame = PlayerLoop.frame;
		float m_resumeAt;

		/// <summary>Runs the routine on to its next yield when what it waits for is done; false once it has ended.</summary>
		internal bool Step()
		{
			var current = routine.Current;
			if (current is WaitForSeconds && Time.time < m_resumeAt) return true;
			if (current is AsyncOperation op && !op.isDone) return true;
			if (current is CustomYieldInstruction custom && custom.keepWaiting) return true;
			// A yielded Coroutine is not waited on here, so the caller resumes on a later step,
			// while Unity waits for the nested routine to end.
			if (!routine.MoveNext()) return false;
			if (routine.Current is WaitForSeconds wait) m_resumeAt = Time.time + wait.seconds;
			return true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
