// Stand-in for the Unity engine: objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// A plain field on every object, so a component keeps its own name instead of sharing its
		/// GameObject's, as it does in Unity.
		/// </summary>
		public string name;

		internal Object Copy() => (Object)MemberwiseClone();

		public static GameObject Instantiate(GameObject original, Transform parent) => Host.Clone(original, parent, null);

		/// <summary>
		/// The rotation is dropped, unlike Unity, which gives the copy that rotation.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, position);

		public static void Destroy(Object obj, float t = 0) => Host.destroys.Add((obj, Time.now + t));

		public static T[] FindObjectsOfType<T>() => Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public Transform transform { get; internal set; }

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			Host.objects.Add(this);
			foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(type);
		}

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public bool CompareTag(string other) => tag == other;

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (value)
				Host.AwakeTree(this);
			else
				Host.StopCoroutines(c => c.owner.transform.IsChildOf(transform));
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour && transform != null && activeInHierarchy)
				Host.Awake(behaviour);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, as Unity's property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.Run(this, routine);

		public void StopAllCoroutines() => Host.StopCoroutines(c => c.owner == this);
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value); }

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set
			{
				if (parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 scale = parent.lossyScale, offset = value - parent.position;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);

		public void Translate(Vector3 translation) => position += translation;

		public void Translate(Vector3 translation, Transform relativeTo) => position += translation;

		public bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
				position = world;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin, anchorMax, sizeDelta;

		/// <summary>
		/// Built from sizeDelta alone at (0, 0); Unity adds the anchor span to the size and offsets
		/// the origin by the pivot.
		/// </summary>
		public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
	}

	public class HideInInspector : Attribute
	{
	}
}

namespace UnityEngine.Events
{
	/// <summary>
	/// Empty, with no AddListener or Invoke, unlike Unity's.
	/// </summary>
	public class UnityEvent
	{
	}
}

namespace UnityEngine.PostProcessing
{
	// Stand-in for Unity's post-processing package: a behaviour that can be switched on and off, with no effect.
	public class PostProcessingBehaviour : MonoBehaviour
	{
	}
}
