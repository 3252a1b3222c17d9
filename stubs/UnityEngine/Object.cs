// Stand-in for the Unity engine (UnityEngine.Object): names, instance ids, Instantiate (clones a
// GameObject tree with its components), Destroy at the end of the frame, DontDestroyOnLoad,
// FindObjectOfType, and Unity's "destroyed object equals null" rule. Draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		readonly int m_InstanceId = s_NextId++;
		string m_Name;
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.gameObjectRef, null) ? c.gameObjectRef.name : m_Name ?? ""; }
			set { if (this is Component c && !ReferenceEquals(c.gameObjectRef, null)) c.gameObjectRef.name = value; else m_Name = value; }
		}

		public int GetInstanceID() { return m_InstanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return m_InstanceId; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(b, null)) return !IsAlive(a);
			if (ReferenceEquals(a, null)) return !IsAlive(b);
			return false;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return IsAlive(o); }

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }

		public static Object Instantiate(Object original) { return Instantiate(original, null, true); }

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				ObjectCloner.CopySerializedFields(original, copy, null);
				SerializedJson.AfterDeserialize(copy);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var cloneGo = ObjectCloner.CloneTree(sourceGo, map);
			cloneGo.name = sourceGo.name + "(Clone)";
			ObjectCloner.FinishClone(map);
			if (parent != null)
			{
				var t = cloneGo.transform;
				var world = (t.localPosition, t.localRotation);
				t.SetParentRaw(parent);
				if (worldPositionStays) { t.position = world.Item1; t.rotation = world.Item2; }
			}
			if (parent == null || parent.gameObject.inScene) cloneGo.ActivateInScene();
			return original is GameObject ? cloneGo : map[original];
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
		/// asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj == null) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() { m_Destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components)
				{
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}

	/// <summary>Copies a GameObject tree the way Instantiate does: serialized fields copied, references inside the tree pointed at the copies.</summary>
	static class ObjectCloner
	{
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, false);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.SetActiveSilently(source.activeSelf);
			map[source] = clone;
			if (source.transform is RectTransform) clone.UseRectTransform();
			map[source.transform] = clone.transform;
			foreach (var c in source.components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.AttachComponent(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.Children())
			{
				var childClone = CloneTree(child.gameObject, map);
				childClone.transform.SetParentRaw(clone.transform);
			}
			return clone;
		}

		internal static void FinishClone(Dictionary<Object, Object> map)
		{
			foreach (var pair in map.ToList())
			{
				if (pair.Key is GameObject) continue;
				if (pair.Key is Transform t)
				{
					var ct = (Transform)pair.Value;
					ct.CopyLocal(t);
					if (t is RectTransform rt && ct is RectTransform crt) crt.CopyRect(rt);
				}
				CopySerializedFields(pair.Key, pair.Value, map);
				EmptyCollections(pair.Value);
				SerializedJson.AfterDeserialize(pair.Value);
				if (pair.Key is Behaviour b) ((Behaviour)pair.Value).SetEnabledSilently(b.enabled);
			}
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Object).Assembly) yield return f;
				}
			}
		}

		/// <summary>Serialized arrays and lists that are null become empty, as Unity's serializer leaves them.</summary>
		internal static void EmptyCollections(object target)
		{
			foreach (var f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				var ft = f.FieldType;
				if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
			}
		}

		internal static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
			{
				// Unity serializes no generic collection but List<T>: a Dictionary or HashSet field keeps the copy's own (not the original's, shared).
				if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 8) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) && !(value is Delegate))
			{
				var copy = Activator.CreateInstance(type);
				foreach (var f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
