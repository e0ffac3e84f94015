// Stand-in for Unity's object model: objects, game objects, components, transforms, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public class Object
	{
		string objName;
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : ReferenceEquals(o, null) && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			// Marks the root of the object's hierarchy to be kept even when the object is a child,
			// while Unity keeps only root objects and warns for a child.
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, prefab, keep;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) { this.name = name; AddComponent<Transform>(); if (!Engine.makingPrefab) Engine.objects.Add(this); else prefab = true; }
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only sets the flag and sends no OnEnable or OnDisable, while Unity calls them on the
		/// object's scripts when the active state changes.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			if (Engine.awakeNow && !prefab && c is MonoBehaviour) Engine.Awake((MonoBehaviour)c);
			return c;
		}
		public T GetComponent<T>() where T : class { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() where T : class { return transform.GetComponentInChildren<T>(); }
		public void SendMessage(string method, object arg = null) { Engine.Send(this, method, arg); }

		public static GameObject Find(string name)
		{
			// Matches the whole name exactly, while Unity also accepts a path with '/' and walks
			// the hierarchy along it.
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined simply finds nothing and gives null here, unlike Unity,
			// which throws for it.
			return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> result = new List<T>();
			Collect(transform, result);
			return result.ToArray();
		}
		static void Collect<T>(Transform t, List<T> result) where T : class
		{
			if (!t.gameObject.activeInHierarchy) return;
			result.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in t) Collect(child, result);
		}
		public void SendMessage(string method, object arg = null) { Engine.Send(go, method, arg); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so switching it sends no OnEnable or OnDisable as Unity's enabled
		/// property does.
		/// </summary>
		public bool enabled = true;
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTr;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTr; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentKeepLocal(value);
				position = p; rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		// Stand-in only: sets the parent and keeps the local values (the host builds scenes with it).
		public void SetParentKeepLocal(Transform p)
		{
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null) p.children.Add(this);
		}
		public Transform root { get { return parentTr == null ? this : parentTr.root; } }
		public Vector3 lossyScale { get { return parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.TransformPoint(localPosition); }
			set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTr == null ? localRotation : parentTr.rotation * localRotation; }
			set { localRotation = parentTr == null ? value : parentTr.rotation.Inverse() * value; }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentTr == null ? local : parentTr.TransformPoint(local);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTr != null) p = parentTr.InverseTransformPoint(p);
			Vector3 v = localRotation.Inverse() * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public void Translate(Vector3 d) { localPosition += localRotation * d; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = AxisAngle(axis, angle);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		static Quaternion AxisAngle(Vector3 axis, float deg)
		{
			axis = axis.normalized;
			double h = deg * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		public int childCount { get { return children.Count(c => !c.go.destroyed); } }
		public Transform GetChild(int i) { return children.Where(c => !c.go.destroyed).ElementAt(i); }
		/// <summary>
		/// Looks only at direct children by exact name, while Unity's lookup also takes a path
		/// through the hierarchy.
		/// </summary>
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name && !c.go.destroyed); }
		public IEnumerator GetEnumerator() { return children.Where(c => !c.go.destroyed).ToList().GetEnumerator(); }
	}

	// Clones a hierarchy as Unity does: serialized fields copied, references into the hierarchy remapped.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool was = Engine.makingPrefab;
			Engine.makingPrefab = false;
			GameObject copy = CopyTree(src.transform, null, map).gameObject;
			Engine.makingPrefab = was;
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Transform t = copy.transform;
			t.localPosition = position ?? src.transform.position;
			t.localRotation = rotation ?? src.transform.rotation;
			t.localScale = src.transform.localScale;
			Engine.AwakeTree(copy.transform);
			return original is Component ? map[original] : copy;
		}

		static Transform CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.gameObject.tag, layer = src.gameObject.layer, activeSelf = src.gameObject.activeSelf };
			map[src.gameObject] = go;
			map[src] = go.transform;
			go.transform.SetParentKeepLocal(parent);
			foreach (Component c in src.gameObject.components.Skip(1).Where(c => !c.destroyed))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src) CopyTree(child, go.transform, map);
			return go.transform;
		}

		static readonly Assembly engine = typeof(Object).Assembly;

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool own = t.Assembly == engine;
					if (own ? f.Name == "children" || f.Name == "parentTr" : !Serialized(f)) continue;
					object v;
					if (Copy(f.GetValue(src), f.FieldType, map, own, out v)) f.SetValue(dst, v);
				}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool Copy(object value, Type type, Dictionary<Object, Object> map, bool own, out object result)
		{
			result = value;
			if (value == null) return true;
			if (value is Object)
			{
				Object mapped;
				if (map.TryGetValue((Object)value, out mapped)) result = mapped;
				return true;
			}
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return true;
			if (type.IsArray)
			{
				if (type.GetArrayRank() != 1) return own;
				Array a = (Array)value, b = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; Copy(a.GetValue(i), type.GetElementType(), map, own, out e); b.SetValue(e, i); }
				result = b;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)value, b = (IList)Activator.CreateInstance(type);
				foreach (object item in a) { object e; Copy(item, type.GetGenericArguments()[0], map, own, out e); b.Add(e); }
				result = b;
				return true;
			}
			if (own)
			{
				if (value is ICloneable) result = ((ICloneable)value).Clone();
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) result = Activator.CreateInstance(type, value);
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false))
			{
				object o = Activator.CreateInstance(type, true);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object e;
					if (Serialized(f) && Copy(f.GetValue(value), f.FieldType, map, false, out e)) f.SetValue(o, e);
				}
				result = o;
				return true;
			}
			return false;
		}
	}
}
