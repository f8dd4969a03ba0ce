// A plain stand-in for the Unity engine (not Unity): game objects, their components and activation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keptOnLoad;
		private readonly Transform goTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.gameObjects.Add(this);
			goTransform = (Transform)Engine.Attach(this, typeof(Transform));
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform { get { return goTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value) { Engine.ChangeActivation(this, () => activeSelfFlag = value); }

		public void SetActiveRecursively(bool state)
		{
			Engine.ChangeActivation(this, () => { foreach (GameObject go in Engine.Subtree(this)) go.activeSelfFlag = state; });
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { required.m_Type0, required.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			return Engine.Attach(this, type);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }

		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Engine.Subtree(this).Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => go.GetComponents<T>()).ToArray();
		}

		public static GameObject Find(string name)
		{
			// The whole string is compared as a plain name, where Unity also accepts a path with
			// slashes and walks the hierarchy.
			return Engine.gameObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy && !go.destroyed);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, where Unity throws.
			return Engine.gameObjects.Where(go => go.tag == tag && go.activeInHierarchy && !go.destroyed).ToArray();
		}
	}
}
