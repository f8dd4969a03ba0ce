// A plain stand-in for the Unity engine (not Unity): the object model the game's scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			// Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
			// a Transform and logs an error.
			if (obj is GameObject go) Engine.DestroyGameObject(go);
			else if (obj is Transform t) Engine.DestroyGameObject(t.gameObject);
			else if (obj is Component c) Engine.DestroyComponent(c);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
			return clone;
		}

		public static Object FindObjectOfType(Type type) { return Engine.ActiveComponents(type).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.ActiveComponents(type).Cast<Object>().ToList();
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}

		internal virtual Object CloneData() { return (Object)MemberwiseClone(); }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { menuItem = name; } public readonly string menuItem; }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Only the one-type constructor exists here; Unity also has two- and three-type forms and
		/// an m_Type2 field.
		/// </summary>
		public RequireComponent(Type type) { m_Type0 = type; }
		public Type m_Type0, m_Type1;
	}
}
