// Stand-in for the Unity engine: the host's side (not Unity's API), the frame loop and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime
	{
		internal float seconds;

		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, double due)> destroys = new List<(Object, double)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static double fixedTime;
		static int frameCount;

		public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

		// Runs one frame of dt unscaled seconds.
		public static void Frame(float dt = 1f / 60)
		{
			frameCount++;
			Input.Advance();
			StartNew();
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.realNow += dt;
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				Time.inFixed = true;
				foreach (MonoBehaviour b in Live().Where(b => b.started))
					Call(b, "FixedUpdate");
				// Bodies move only by their velocity here, with no gravity or contacts, unlike
				// Unity's 2D physics, which pulls bodies down and stops them at colliders;
				// contacts come only from Touch and Part.
				foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
					body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			foreach (MonoBehaviour b in Live().Where(b => b.started))
				Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && Ready(c))
					Step(c);
			coroutines.RemoveAll(c => c.done);
			foreach (var d in destroys.Where(d => d.due <= Time.now).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
				source.Advance(dt);
		}

		// Start runs before a behaviour's first frame and before its first contact.
		static void StartNew()
		{
			foreach (MonoBehaviour b in Live().Where(b => !b.started))
			{
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine)
					b.StartCoroutine(routine);
			}
		}

		// Clears the whole world, between tests.
		public static void Clear()
		{
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
				DestroyNow(o);
			objects.Clear();
			destroys.Clear();
			coroutines.Clear();
			Time.now = Time.realNow = fixedTime = 0;
			Time.timeScale = 1;
			Screen.SetResolution(1920, 1080, true);
			Input.Reset();
			PlayerPrefs.DeleteAll();
		}

		// The physics engine's part: two colliders meet.
		public static void Touch(GameObject a, GameObject b)
		{
			StartNew();
			Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
			if (!ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy)
				return;
			// Contact messages go out without checking for a Rigidbody2D on either object, while
			// Unity reports a contact only when one of them has one.
			if (ca.isTrigger || cb.isTrigger)
			{
				Send(a, "OnTriggerEnter2D", cb);
				Send(b, "OnTriggerEnter2D", ca);
			}
			else
			{
				Send(a, "OnCollisionEnter2D", new Collision2D(cb));
				Send(b, "OnCollisionEnter2D", new Collision2D(ca));
			}
		}

		// The physics engine's part: two colliders part.
		public static void Part(GameObject a, GameObject b)
		{
			Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
			// Parting with a trigger sends nothing here, while Unity sends OnTriggerExit2D.
			if (ca.isTrigger || cb.isTrigger)
				return;
			Send(a, "OnCollisionExit2D", new Collision2D(cb));
			Send(b, "OnCollisionExit2D", new Collision2D(ca));
		}

		static void Send(GameObject target, string message, object arg)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
				Call(b, message, arg);
		}

		static IEnumerable<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.awoken);

		static object Call(MonoBehaviour b, string message, params object[] args)
		{
			if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
			{
				for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(b.GetType(), message)] = method;
			}
			try
			{
				return method?.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void AwakeTree(GameObject root)
		{
			if (!root.activeInHierarchy)
				return;
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			Collect(root.transform, found);
			foreach (MonoBehaviour b in found)
				if (!b.awoken && b.gameObject.activeInHierarchy)
					Awake(b);
		}

		static void Collect(Transform t, List<MonoBehaviour> found)
		{
			if (!t.gameObject.activeSelf)
				return;
			found.AddRange(t.gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken));
			foreach (Transform child in t.children.ToList())
				Collect(child, found);
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.Where(c => match(c)))
				c.done = true;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case Coroutine inner: return inner.done;
				case WaitForSeconds _: return Time.now >= c.until;
				case WaitForSecondsRealtime _: return Time.realNow >= c.until;
				default: return frameCount > c.frame;
			}
		}

		static void Step(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				c.done = true;
				return;
			}
			c.frame = frameCount;
			c.wait = c.routine.Current is IEnumerator nested ? Run(c.owner, nested) : c.routine.Current;
			if (c.wait is WaitForSeconds seconds)
				c.until = Time.now + seconds.seconds;
			else if (c.wait is WaitForSecondsRealtime real)
				c.until = Time.realNow + real.seconds;
		}

		internal static GameObject Clone(GameObject original, Transform parent, Vector3? position)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, copies);
			copy.name = original.name + "(Clone)";
			foreach (Component c in copies.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (field.GetValue(c) is Object value && copies.TryGetValue(value, out Object mapped))
							field.SetValue(c, mapped);
			copy.transform.SetParent(parent, false);
			if (position != null)
				copy.transform.position = position.Value;
			AwakeTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
		{
			GameObject copy = (GameObject)original.Copy();
			copy.components = new List<Component>();
			copies[original] = copy;
			objects.Add(copy);
			foreach (Component c in original.components)
			{
				Component component = (Component)c.Copy();
				component.gameObject = copy;
				copy.components.Add(component);
				copies[c] = component;
				if (component is MonoBehaviour b)
					b.awoken = b.started = false;
			}
			copy.transform = (Transform)copies[original.transform];
			copy.transform.parentTransform = null;
			copy.transform.children = new List<Transform>();
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void DestroyNow(Object obj)
		{
			// Removing a component skips its OnDestroy here, whereas Unity calls OnDestroy on a
			// destroyed MonoBehaviour that had awoken.
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				return;
			}
			GameObject target = (GameObject)obj;
			if (!objects.Contains(target))
				return;
			foreach (Transform child in target.transform.children.ToList())
				DestroyNow(child.gameObject);
			StopCoroutines(c => c.owner.gameObject == target);
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().Where(b => b.awoken))
				Call(b, "OnDestroy");
			target.transform.SetParent(null, false);
			objects.Remove(target);
		}
	}
}
