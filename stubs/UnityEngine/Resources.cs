// Stand-in of the Unity engine's Resources and TextAsset: assets are files under Resources/ next to the running
// program (TextAsset from .bytes/.txt/.json, a ScriptableObject from .json); a missing asset is a blank one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public byte[] bytes { get { return m_bytes; } }

		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".bytes", ".txt", ".json" };
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		/// <summary>Forgets every loaded asset, as a new run of the program has none.</summary>
		internal static void Reset() { loaded.Clear(); }

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The asset at a path; the same object each time while it lives.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (loaded.TryGetValue((path, systemTypeInstance), out Object asset) && asset != null) return asset;
			asset = Read(path, systemTypeInstance);
			if (asset != null) asset.name = path.Substring(path.LastIndexOf('/') + 1);
			loaded[(path, systemTypeInstance)] = asset;
			return asset;
		}

		static Object Read(string path, Type type)
		{
			string file = Path.Combine(Root, path);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
			{
				foreach (string ext in TextExtensions)
					if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext));
				// A missing text asset gives an empty TextAsset here, and the branches below give
				// a blank ScriptableObject, Sprite, placeholder GameObject or component for other
				// types, where Unity's Resources.Load gives null for any asset it cannot find.
				if (type != typeof(Object)) return new TextAsset(new byte[0]);
			}
			// Unity loads a ScriptableObject from its serialized asset. This stub instead sets the
			// fields from the file at path plus .json, and keeps the type's defaults when that
			// file is missing. A JSON syntax error is printed here, not thrown.
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				if (File.Exists(file + ".json"))
				{
					try
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
							Fill(so, doc.RootElement, path);
					}
					catch (JsonException ex) { Engine.Print("resources: " + path + ".json: " + ex.Message); }
				}
				Engine.InitSerializedFields(so, false);
				return so;
			}
			if (type == typeof(Sprite)) return new Sprite();
			if (type == typeof(Object) || type == typeof(GameObject)) return GameObject.Placeholder(name);
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return GameObject.Placeholder(name).GetComponent(type);
			return null;
		}

		// ---- JSON to serialized fields --------------------------------------------------------------

		/// <summary>Fields the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
						yield return f;
		}

		/// <summary>Sets the fields of target from a JSON object, each by its name.</summary>
		static void Fill(object target, JsonElement json, string path)
		{
			if (json.ValueKind != JsonValueKind.Object)
			{
				Engine.Print("resources: " + path + ": " + target.GetType().Name + " wants a JSON object");
				return;
			}
			List<FieldInfo> fields = SerializedFields(target.GetType()).ToList();
			foreach (JsonProperty p in json.EnumerateObject())
			{
				FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name);
				if (f == null)
				{
					Engine.Print("resources: " + path + ": " + target.GetType().Name + " has no field " + p.Name);
					continue;
				}
				try { f.SetValue(target, Value(f.FieldType, p.Value, path)); }
				catch (Exception ex) when (ex is InvalidOperationException || ex is InvalidCastException || ex is FormatException || ex is ArgumentException || ex is OverflowException)
				{
					Engine.Print("resources: " + path + ": field " + p.Name + ": " + ex.Message);
				}
			}
		}

		static object Value(Type type, JsonElement json, string path)
		{
			if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return json.GetString();
			if (type == typeof(bool)) return json.GetBoolean();
			if (type.IsEnum)
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				JsonElement[] items = json.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Value(et, items[i], path), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray()) list.Add(Value(type.GetGenericArguments()[0], item, path));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				// another asset: by its Resources path, or (a ScriptableObject) written in place
				if (json.ValueKind == JsonValueKind.String) return Load(json.GetString(), type);
				if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
					throw new InvalidOperationException(type.Name + " can only be given as a Resources path");
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				Fill(so, json, path);
				Engine.InitSerializedFields(so, false);
				return so;
			}
			// a serializable class or struct, made as the engine makes it: by its parameterless
			// constructor if it has one, else without running a constructor
			object value = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? (type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type))
				: Activator.CreateInstance(type, true);
			Fill(value, json, path);
			Engine.InitSerializedFields(value, false);
			return value;
		}
	}
}
