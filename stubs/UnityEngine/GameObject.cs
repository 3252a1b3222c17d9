// Stand-in for the Unity engine: GameObject and Component. A GameObject holds its components and
// its active state; activating one calls Awake/OnEnable on its behaviours as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool m_ActiveSelf = true;
		internal bool inScene;
		internal bool dontDestroyOnLoad;
		Transform m_Transform;

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}

		/// <summary>A GameObject that is (inScene) or is not yet (an asset or a clone being built) part of the running scene.</summary>
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			if (inScene) PlayerLoop.AddRoot(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy => inScene && m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void SetActiveSilently(bool value) { m_ActiveSelf = value; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy) OnHierarchyActiveChanged(!before);
		}

		/// <summary>Calls Awake/OnEnable or OnDisable down the tree where the active state changed.</summary>
		internal void OnHierarchyActiveChanged(bool nowActive)
		{
			if (nowActive != activeInHierarchy) return;
			if (!nowActive) PlayerLoop.StopCoroutinesOf(this);
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour mb) { if (nowActive) mb.Activate(); else mb.Deactivate(); }
				else if (c is Behaviour b) b.OnActiveChanged(nowActive);
			}
			foreach (var child in m_Transform.Children().ToArray())
			{
				if (child.gameObject.m_ActiveSelf) child.gameObject.OnHierarchyActiveChanged(nowActive);
			}
		}

		/// <summary>Puts a tree built outside the scene (a clone) into the scene and wakes it.</summary>
		internal void ActivateInScene()
		{
			MarkInScene(this);
			if (m_Transform.parent == null) PlayerLoop.AddRoot(this);
			if (activeInHierarchy) OnHierarchyActiveChanged(true);
		}

		static void MarkInScene(GameObject go)
		{
			go.inScene = true;
			foreach (var child in go.m_Transform.Children()) MarkInScene(child.gameObject);
		}

		internal void UseRectTransform()
		{
			if (m_Transform is RectTransform) return;
			var rt = new RectTransform();
			rt.CopyLocal(m_Transform);
			rt.TakeOver(m_Transform);
			components[components.IndexOf(m_Transform)] = rt;
			rt.gameObjectRef = this;
			m_Transform = rt;
		}

		internal void AttachComponent(Component c)
		{
			c.gameObjectRef = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
			{
				if (componentType == typeof(RectTransform)) UseRectTransform();
				return m_Transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			ObjectCloner.EmptyCollections(c);
			AttachComponent(c);
			if (activeInHierarchy)
			{
				if (c is MonoBehaviour mb) mb.Activate();
				else if (c is Behaviour b) b.OnActiveChanged(true);
			}
			return c;
		}

		internal void RemoveComponent(Component c) { components.Remove(c); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed); }

		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray(); }

		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.m_ActiveSelf) return;
			found.AddRange(go.GetComponents(type));
			foreach (var child in go.m_Transform.Children()) Collect(child.gameObject, type, includeInactive, found);
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		/// <summary>
		/// Every object up the chain is searched here, whether active or not. Unity returns only
		/// components on active GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (var t = m_Transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>
		/// includeInactive is ignored here, so components of inactive parents are always included.
		/// In Unity they are left out unless includeInactive is true.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			for (var t = m_Transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		/// <summary>
		/// options is not passed on or read here, so RequireReceiver is treated like
		/// DontRequireReceiver. With RequireReceiver, Unity logs an error when no component has the
		/// method.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (var c in components.OfType<MonoBehaviour>().ToArray()) PlayerLoop.CallMessage(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var root in PlayerLoop.SceneRoots())
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					var t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return PlayerLoop.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (activeInHierarchy) OnHierarchyActiveChanged(false);
			foreach (var child in m_Transform.Children().ToArray()) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) c.DestroyNow();
			m_Transform.SetParentRaw(null);
			PlayerLoop.RemoveRoot(this);
			base.DestroyNow();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject => gameObjectRef;
		public Transform transform => gameObjectRef?.transform;
		public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }

		public bool CompareTag(string tag) { return gameObjectRef.tag == tag; }

		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInParent<T>(includeInactive); }

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is MonoBehaviour mb) mb.Dispose();
			gameObjectRef?.RemoveComponent(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObjectRef != null && gameObjectRef.activeInHierarchy) OnEnabledChanged(value);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && gameObjectRef != null && gameObjectRef.activeInHierarchy;

		internal void SetEnabledSilently(bool value) { m_Enabled = value; }

		internal virtual void OnEnabledChanged(bool value) { }

		/// <summary>Engine behaviours (UI components) hear here that their object became active or inactive.</summary>
		internal virtual void OnActiveChanged(bool active) { }
	}
}
