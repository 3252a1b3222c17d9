// Stand-in for the Unity engine: Resources reads the project's Resources/ folder (Unity's
// Assets/Resources). A TextAsset comes from a text/bytes file, a ScriptableObject from <path>.json
// holding its serialized fields. Prefabs are engine assets that are not written: a prefab that is
// asked for gets a blank placeholder (see Placeholder), and art a blank asset of its type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();
		static string s_Root;

		static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		/// <summary>The Resources folder: $UNITY_RESOURCES, else the nearest "Resources" folder above the program.</summary>
		public static string RootFolder
		{
			get
			{
				if (s_Root != null) return s_Root;
				var env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return s_Root = env;
				foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				{
					for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
					{
						var candidate = Path.Combine(dir.FullName, "Resources");
						if (Directory.Exists(candidate) && File.Exists(Path.Combine(dir.FullName, "Directory.Build.props"))) return s_Root = candidate;
					}
				}
				return s_Root = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			}
			set { s_Root = value; s_Loaded.Clear(); }
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = (path, systemTypeInstance);
			if (s_Loaded.TryGetValue(key, out var cached) && cached != null) return cached;
			var loaded = LoadFromDisk(path, systemTypeInstance);
			s_Loaded[key] = loaded;
			return loaded;
		}

		static string FindFile(string path, IEnumerable<string> extensions)
		{
			foreach (var ext in extensions)
			{
				var file = Path.Combine(RootFolder, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		static Object LoadFromDisk(string path, Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var file = FindFile(path, new[] { ".json" });
				if (file == null) return null;
				var so = ScriptableObject.CreateInstance(type);
				so.name = Path.GetFileName(path);
				SerializedJson.Overwrite(File.ReadAllText(file), so);
				return so;
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				var file = FindFile(path, TextExtensions);
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				if (type == typeof(TextAsset)) return null;
				// A prefab loaded without a type is the one asset that a load as a GameObject gives.
				return Load(path, typeof(GameObject));
			}
			return Placeholder.Asset(Path.GetFileName(path), type);
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	/// <summary>
	/// The blank prefab that stands in for one that is not on disk: a GameObject named after the
	/// path's last part, carrying the game's component of that name (or of that name + "Controller",
	/// as the game names a prefab's controller) when one exists, and the components that the host
	/// lists for that name in Parts; the game's components have their serialized Component/GameObject
	/// fields filled with blank children a few levels deep (a scroll view's ScrollRect with its content,
	/// as a prefab's scroll view holds one), and their fields of a [Serializable] class
	/// an instance of it (Unity's serializer never leaves those null), whose own such fields (and
	/// those of a [Serializable] struct) are filled the same way. It draws nothing.
	/// </summary>
	public static class Placeholder
	{
		const int Depth = 3;

		/// <summary>The components that the host knows a prefab of that name holds besides (or instead of) the one named like it: a canvas root's Canvas, a view named otherwise than its class ...; under "Type.field", what the blank child filling that field holds besides (for a field of an abstract type, the concrete component that fills it).</summary>
		public static readonly Dictionary<string, Type[]> Parts = new Dictionary<string, Type[]>();
		/// <summary>The prefab names that carry no component found by the name rule, only their Parts (a part named like a page's controller + "Controller" that it does not carry).</summary>
		public static readonly HashSet<string> NotByName = new HashSet<string>();
		static Dictionary<string, Type> s_ComponentTypes;

		static Type FindComponentType(string name)
		{
			if (s_ComponentTypes == null)
			{
				s_ComponentTypes = new Dictionary<string, Type>();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in types)
					{
						if (!t.IsAbstract && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t) && !s_ComponentTypes.ContainsKey(t.Name)) s_ComponentTypes[t.Name] = t;
					}
				}
			}
			return s_ComponentTypes.TryGetValue(name, out var type) || s_ComponentTypes.TryGetValue(name + "Controller", out type) ? type : null;
		}

		/// <summary>An asset that is not on disk: the blank prefab (or its component) for a GameObject or component, else a blank asset of the type.</summary>
		public static Object Asset(string name, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = Prefab(name, typeof(Component).IsAssignableFrom(type) ? type : null);
				return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
			}
			if (type.IsAbstract) return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>A prefab (outside the scene) for a name; the component type asked for wins over the name.</summary>
		public static GameObject Prefab(string name, Type componentType)
		{
			var go = new GameObject(name, false);
			go.UseRectTransform();
			var type = componentType != null && !componentType.IsAbstract ? componentType : NotByName.Contains(name) ? null : FindComponentType(name);
			foreach (var t in (type != null ? new[] { type } : Type.EmptyTypes).Concat(Parts.TryGetValue(name, out var parts) ? parts : Type.EmptyTypes))
			{
				if (go.GetComponent(t) != null) continue;
				var component = go.AddComponent(t);
				if (t.Assembly != typeof(Object).Assembly) Fill(component, 0);
			}
			foreach (var c in go.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) SerializedJson.AfterDeserialize(c);
			return go;
		}

		static void Fill(Component component, int depth) { Fill(component, component, depth); }

		/// <summary>Fills a part's serialized fields as a placeholder's component's are (for a part the host knows a prefab holds below the placeholder's depth); fields already set are kept.</summary>
		public static void FillPart(Component component) { Fill(component, 0); }

		/// <summary>Fills the serialized fields of the component, or of a [Serializable] class or struct value it holds (their blank children go under the component).</summary>
		static void Fill(Component owner, object target, int depth)
		{
			foreach (var f in ObjectCloner.SerializedFields(target.GetType()))
			{
				var ft = f.FieldType;
				if (depth >= Depth || f.GetValue(target) is Object existing && existing != null) continue;
				if (ft == typeof(GameObject))
				{
					f.SetValue(target, Child(owner, f.Name, depth).gameObject);
				}
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsGenericTypeDefinition && (!ft.IsAbstract || Parts.ContainsKey(owner.GetType().Name + "." + f.Name)))
				{
					var child = Child(owner, f.Name, depth);
					var c = child.gameObject.GetComponent(ft) ?? child.gameObject.AddComponent(ft);
					if (ft.Assembly != typeof(Object).Assembly) Fill(c, depth + 1);
					else if (c is UI.ScrollRect scroll) { scroll.content = (RectTransform)Child(c, "Content"); scroll.viewport = (RectTransform)Child(c, "Viewport"); }
					f.SetValue(target, c);
				}
				else if ((ft.IsClass && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null || ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum) && !ft.IsGenericType && ft.IsDefined(typeof(SerializableAttribute), false))
				{
					var value = f.GetValue(target) ?? Activator.CreateInstance(ft);
					if (ft.Assembly != typeof(Object).Assembly) Fill(owner, value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		static Transform Child(Component parent, string name, int depth = Depth)
		{
			var go = new GameObject(name, false);
			go.UseRectTransform();
			go.transform.SetParentRaw(parent.transform);
			if (Parts.TryGetValue(parent.GetType().Name + "." + name, out var parts))
			{
				foreach (var t in parts)
				{
					var component = go.AddComponent(t);
					if (t.Assembly != typeof(Object).Assembly && depth < Depth) Fill(component, depth + 1);
				}
			}
			return go.transform;
		}
	}
}
