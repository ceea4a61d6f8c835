// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms, as
// the project's scripts use them. Not the engine; see README.md.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static readonly List<Object> loadedAssets = new List<Object>();

		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal static void AddAsset(Object asset) { loadedAssets.Add(asset); }

		/// <summary>
		/// Copies a game object, or the game object of a component, with its children and components;
		/// references inside the copied hierarchy point into the copy. The copy keeps the original's
		/// place in the world and its active state.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
				return (Object)original.MemberwiseClone();

			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = GameObject.CloneTree(source, null, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			foreach (Object o in copies.Values)
			{
				for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(o) as Object;
						Object mapped;
						if (typeof(Object).IsAssignableFrom(field.FieldType) && value != null && !(value is Transform && field.DeclaringType == typeof(Transform))
							&& copies.TryGetValue(value, out mapped))
							field.SetValue(o, mapped);
					}
				}
			}
			return copies[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is Component ? ((Component)copy).transform : ((GameObject)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>Takes a game object with its children out of the scene, or one component off its
		/// game object.</summary>
		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				PlayerLoop.Deactivate(go, () =>
				{
					go.transform.parent = null;
					go.MarkDestroyed();
				});
			}
			else if (obj is Component && !(obj is Transform))
			{
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		/// <summary>This stand-in has a single scene that is never unloaded, so every object already
		/// lives until the program ends.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>Every game object and component in the scene, and every loaded asset, of the type;
		/// the array's element type is that type.</summary>
		public static Object[] FindObjectsOfTypeIncludingAssets(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.scene)
			{
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			foreach (Object asset in loadedAssets)
				if (type.IsInstanceOfType(asset))
					found.Add(asset);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			scene.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T)
					return (T)c;
			return null;
		}

		/// <summary>Depth first from this object; only objects that are active are searched.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy)
				return null;
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++)
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			return found;
		}

		/// <summary>Switches this object and all of its children on or off.</summary>
		public void SetActiveRecursively(bool state)
		{
			PlayerLoop.Deactivate(this, () => SetActiveTree(this, state));
		}

		static void SetActiveTree(GameObject go, bool state)
		{
			go.active = state;
			foreach (Transform child in go.transform.children.ToArray())
				SetActiveTree(child.gameObject, state);
		}

		/// <summary>The placeholder clips carry no curves, so there is no pose to put on the object.</summary>
		public void SampleAnimation(AnimationClip clip, float time)
		{
		}

		/// <summary>Calls the named method on every script of this object that has one.</summary>
		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour)
					PlayerLoop.Send((MonoBehaviour)c, methodName, null);
		}

		internal void MarkDestroyed()
		{
			scene.Remove(this);
			destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.MarkDestroyed();
		}

		internal static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.active = original.active;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			for (int i = 1; i < original.components.Count; i++)
			{
				Component c = original.components[i].Clone();
				c.gameObject = copy;
				copy.components.Add(c);
				copies[original.components[i]] = c;
			}
			foreach (Transform child in original.transform.children)
				CloneTree(child.gameObject, copy.transform, copies);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

		internal virtual Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal override Component Clone()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Clone();
			copy.awoken = false;
			copy.started = false;
			return copy;
		}
	}

	public class ScriptableObject : Object
	{
	}

	/// <summary>Position and rotation relative to the parent; a child moves with its parent.</summary>
	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Changing the parent keeps the place in the world.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A direct child by name, or null.</summary>
		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
				if (child.name == name)
					return child;
			return null;
		}

		public void LookAt(Transform target)
		{
			rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
		}
	}
}
