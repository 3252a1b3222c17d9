// Stand-in for the Unity engine: ScriptableObject (settings assets) and TextAsset.
using System;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			// In this stub an abstract type, or one not derived from ScriptableObject, throws,
			// whereas Unity returns null and logs a message.
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.Call("Awake");
			so.Call("OnEnable");
			return so;
		}

		internal void Call(string message)
		{
			for (var t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(this, null); }
				catch (TargetInvocationException e) { PlayerLoop.Report(e.InnerException); }
				return;
			}
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }

		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text => Encoding.UTF8.GetString(m_Bytes);

		public byte[] bytes => m_Bytes;

		public override string ToString() { return text; }
	}
}
