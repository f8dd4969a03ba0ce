// A plain stand-in for the Unity engine (not Unity): the player loop that sends messages by name,
// runs Invoke, clones hierarchies for Instantiate and loads levels through the host's scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static bool inFrame;
		private static int suspended;
		private static readonly List<Component> pending = new List<Component>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		private class Invocation { public MonoBehaviour target; public string method; public float time; }

		// Objects built while suspended (scene builders, clones) get Awake/OnEnable once their fields are set.
		internal static void Suspended(Action build)
		{
			suspended++;
			try { build(); }
			finally
			{
				if (--suspended == 0)
				{
					List<Component> list = new List<Component>(pending);
					pending.Clear();
					foreach (Component c in list) Activate(c);
				}
			}
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			FillSerializedFields(c);
			go.components.Add(c);
			if (suspended > 0) pending.Add(c);
			else Activate(c);
			return c;
		}

		private static void Activate(Component c)
		{
			if (!(c is Behaviour) || c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (suspended > 0 || !b.gameObject.activeInHierarchy) return;
			if (b is MonoBehaviour mb && !mb.awoken) { Activate(b); return; }
			Send(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
				foreach (GameObject go in Subtree(child.gameObject)) yield return go;
		}

		internal static void ChangeActivation(GameObject root, Action change)
		{
			List<GameObject> tree = Subtree(root).ToList();
			List<bool> before = tree.Select(go => go.activeInHierarchy).ToList();
			change();
			if (suspended > 0) return;
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject go = tree[i];
				bool now = go.activeInHierarchy;
				if (now == before[i] || go.destroyed) continue;
				foreach (Component c in go.components.ToList())
				{
					if (now) Activate(c);
					else if (c is Behaviour b && b.enabled && (!(c is MonoBehaviour mb) || mb.awoken)) Send(b, "OnDisable");
				}
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			foreach (GameObject g in Subtree(go).Reverse().ToList())
			{
				foreach (Component c in g.components.ToList()) DestroyComponent(c);
				g.destroyed = true;
				gameObjects.Remove(g);
			}
			Transform parent = go.transform.parent;
			if (parent != null) parent.children.Remove(go.transform);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && (!(c is MonoBehaviour m) || m.awoken)) Send(b, "OnDisable");
			if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			invocations.RemoveAll(i => i.target == c);
		}

		internal static IEnumerable<Component> ActiveComponents(Type type)
		{
			return gameObjects.Where(go => !go.destroyed && go.activeInHierarchy)
				.SelectMany(go => go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed)).ToList();
		}

		// Messages by name: the most derived declaration wins, private ones included.
		private static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (found != null) break;
			}
			return methods[(type, name)] = found;
		}

		internal static void Send(Component target, string name, object argument = null)
		{
			if (!(target is MonoBehaviour)) return;
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return;
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			if (Find(target.GetType(), method) == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called."); return; }
			invocations.Add(new Invocation { target = target, method = method, time = Time.time + time });
		}

		private static List<MonoBehaviour> Running()
		{
			return ActiveComponents(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
		}

		private static void Each(List<MonoBehaviour> list, string message)
		{
			foreach (MonoBehaviour b in list)
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
		}

		internal static void Frame(float deltaTime)
		{
			inFrame = true;
			try
			{
				Time.Advance(deltaTime);
				foreach (MonoBehaviour b in Running())
					if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
				List<MonoBehaviour> running = Running().Where(b => b.started).ToList();
				// FixedUpdate runs exactly once per frame whatever deltaTime is, and
				// Time.deltaTime inside it is the frame's delta, where Unity runs it zero or more
				// times per frame at a fixed step.
				Each(running, "FixedUpdate");
				Each(running, "Update");
				foreach (Invocation i in invocations.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
				{
					if (!invocations.Remove(i) || i.target.destroyed) continue;
					Send(i.target, i.method);
				}
				Each(running, "LateUpdate");
			}
			finally
			{
				inFrame = false;
				Input.EndFrame();
			}
			if (pendingLevel != null) LoadLevel();
		}

		internal static void LoadLevel()
		{
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in gameObjects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList())
				if (!go.destroyed) DestroyGameObject(go);
			Application.loadedLevelName = level;
			if (sceneBuilders.TryGetValue(level, out Action builder)) Suspended(builder);
			else Debug.LogError("Level '" + level + "' has no scene builder.");
		}

		internal static void BroadcastAll(string message, object argument)
		{
			foreach (MonoBehaviour b in Running()) Send(b, message, argument);
		}

		internal static void Reset()
		{
			foreach (GameObject go in gameObjects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyGameObject(go);
			gameObjects.Clear();
			invocations.Clear();
			pending.Clear();
			suspended = 0;
			sceneBuilders.Clear();
			pendingLevel = null;
			Application.loadedLevelName = "";
			PlayerPrefs.DeleteAll();
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			AudioListener.volume = 1f;
		}

		// Fields that Unity deserializes start filled: arrays and lists empty, strings "", [Serializable] classes made.
		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
						yield return f;
		}

		private static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.Assembly == typeof(Engine).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
		}

		private static void FillSerializedFields(object target)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				f.SetValue(target, Empty(f.FieldType));
			}
		}

		private static object Empty(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			// Like Unity's deserializer, a class without a parameterless constructor is made without one.
			object value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsGenericType && t.Assembly != typeof(Engine).Assembly) FillSerializedFields(value);
			return value;
		}

		// Instantiate: the whole hierarchy is copied, references inside it point at the copy.
		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
			if (source == null) { Object copy = original.CloneData(); copy.name = original.name + "(Clone)"; return copy; }
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = null;
			Suspended(() =>
			{
				clone = CopyTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
				clone.name = source.name + "(Clone)";
				if (place != null) place(clone.transform);
			});
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.activeSelfFlag = source.activeSelfFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = Attach(go, c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parent = go.transform;
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
			}
			return go;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Component)
			{
				foreach (FieldInfo f in UnityFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		// The engine's own component state (renderer materials, audio settings...) travels with the copy too.
		private static IEnumerable<FieldInfo> UnityFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				if (t.Assembly == typeof(Engine).Assembly && t != typeof(MonoBehaviour) && t != typeof(Behaviour))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized) yield return f;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array array:
					Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
					return copy;
				case IList list when value.GetType().IsGenericType:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, map));
					return newList;
			}
			Type type = value.GetType();
			if (type.IsValueType) return value;
			if (type.Assembly == typeof(Engine).Assembly) return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			object instance = Activator.CreateInstance(type, true);
			CopyFields(value, instance, map);
			return instance;
		}
	}

	/// <summary>The host's side of the stand-in (not Unity's API): scene builders, frames, input and reset.</summary>
	public static class EngineHost
	{
		public static void RegisterScene(string level, Action builder) { Engine.sceneBuilders[level] = builder; }

		/// <summary>Builds objects as a scene holds them: Awake and OnEnable come once the builder has set their fields.</summary>
		public static void Build(Action builder) { Engine.Suspended(builder); }

		public static void Frame(float deltaTime = 0.05f) { Engine.Frame(deltaTime); }

		public static void Frames(int count, float deltaTime = 0.05f) { for (int i = 0; i < count; i++) Engine.Frame(deltaTime); }

		public static void SetMouse(Vector3 position, bool pressed) { Input.SetMouse(position, pressed); }

		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		public static void Reset() { Engine.Reset(); }
	}
}
