// Stand-in for the Unity engine's serializer: fills an object's serialized fields (public or
// [SerializeField], not [NonSerialized]) from JSON, as an asset file would. Plain values, enums
// (number or name), strings, arrays, lists and nested [Serializable] classes and structs; a field
// that references an asset (an Object type) holds the asset's path under Resources, and the asset
// is loaded as Resources.Load loads it (a prefab not on disk: its placeholder). An object
// that implements ISerializationCallbackReceiver hears OnAfterDeserialize once its fields are filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	static class SerializedJson
	{
		public static void Overwrite(string json, object target)
		{
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				Fill(doc.RootElement, target);
			}
			AfterDeserialize(target);
		}

		/// <summary>Tells an object that implements ISerializationCallbackReceiver that its fields were filled, as Unity does after a load or a clone.</summary>
		internal static void AfterDeserialize(object target)
		{
			if (!(target is ISerializationCallbackReceiver receiver)) return;
			try { receiver.OnAfterDeserialize(); }
			catch (Exception e) { PlayerLoop.Report(e); }
		}

		static void Fill(JsonElement obj, object target)
		{
			if (obj.ValueKind != JsonValueKind.Object) return;
			var fields = ObjectCloner.SerializedFields(target.GetType()).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.First());
			foreach (var prop in obj.EnumerateObject())
			{
				if (fields.TryGetValue(prop.Name, out var f)) f.SetValue(target, Read(prop.Value, f.FieldType, f.GetValue(target)));
			}
		}

		static object Read(JsonElement e, Type type, object existing)
		{
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(e.GetDouble(), type);
			if (type.IsArray)
			{
				var items = e.EnumerateArray().Select(x => Read(x, type.GetElementType(), null)).ToArray();
				var array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var x in e.EnumerateArray()) list.Add(Read(x, type.GetGenericArguments()[0], null));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type)) return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), type) : existing;
			var value = existing ?? Activator.CreateInstance(type, true);
			Fill(e, value);
			return value;
		}
	}
}
