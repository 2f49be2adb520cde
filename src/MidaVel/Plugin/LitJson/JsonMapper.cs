/*
 * Writing and reading take separate paths. The static constructor registers exporters with the
 * package once, and ToJson hands objects to the package mapper, which calls those exporters.
 * ToObject parses into a JsonData tree, then ReadValue walks it recursively, building each node as
 * the type asked for at that point, down to scalars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MidaVel.Plugin.LitJson
{
	/// <summary>
	/// Maps objects to JSON and back. Writing is the LitJson package's mapper, told here how to write
	/// a Guid (as its string) and which members [JsonIgnore] leaves out. Reading parses with the
	/// package and sets the values on the asked type here, since the package turns an object into an
	/// empty System.Object where the type says object; here it becomes a Dictionary&lt;string, object&gt;
	/// (whole numbers as boxed int where they fit, arrays as List&lt;object&gt;).
	/// </summary>
	public class JsonMapper
	{
		/// <summary>
		/// This runs once before any member is used, so the exporters are registered before the
		/// first ToJson call.
		/// </summary>
		static JsonMapper ()
		{
			global::LitJson.JsonMapper.RegisterExporter<Guid> ((guid, writer) => writer.Write (guid.ToString ()));

			// The method is generic and the type is known only at run time, so it is found by
			// reflection and closed with MakeGenericMethod per type.
			MethodInfo register = typeof (JsonMapper).GetMethod ("RegisterMembersExporter", BindingFlags.NonPublic | BindingFlags.Static);
			foreach (Type type in typeof (JsonMapper).Assembly.GetTypes ()) {
				// Only concrete, closed types get an exporter; MakeGenericMethod cannot take a
				// type with open generic parameters.
				if (type.IsAbstract || type.ContainsGenericParameters)
					continue;
				if (GetMembers (type).Exists (member => IsIgnored (member, JsonIgnoreWhen.Serializing)))
					register.MakeGenericMethod (type).Invoke (null, null);
			}
		}

		public static string ToJson (object obj)
		{
			JsonWriter writer = new JsonWriter ();
			ToJson (obj, writer);
			return writer.ToString ();
		}

		public static void ToJson (object obj, JsonWriter writer)
		{
			global::LitJson.JsonMapper.ToJson (obj, writer);
		}

		public static JsonData ToObject (string json)
		{
			// The factory makes every node of the tree a MidaVel JsonData, the root included, so
			// the cast holds.
			return (JsonData) global::LitJson.JsonMapper.ToWrapper (() => new JsonData (), json);
		}

		public static T ToObject<T> (string json)
		{
			return (T) ToObject (typeof (T), json);
		}

		public static object ToObject (Type type, string json)
		{
			return ReadValue (type, ToObject (json));
		}

		public static void RegisterExporter<T> (ExporterFunc<T> exporter)
		{
			// The package's writer is cast to this JsonWriter; ToJson(object) here always supplies
			// one.
			global::LitJson.JsonMapper.RegisterExporter<T> ((obj, writer) => exporter (obj, (JsonWriter) writer));
		}

		/// <summary>
		/// For a type with [JsonIgnore] members: writes the members the package would write, less
		/// those.
		/// </summary>
		private static void RegisterMembersExporter<T> ()
		{
			global::LitJson.JsonMapper.RegisterExporter<T> ((obj, writer) => {
				writer.WriteObjectStart ();
				// Members come from the runtime type of obj, so a derived instance writes its own
				// members too.
				foreach (MemberInfo member in GetMembers (obj.GetType ())) {
					if (IsIgnored (member, JsonIgnoreWhen.Serializing))
						continue;
					writer.WritePropertyName (member.Name);
					FieldInfo field = member as FieldInfo;
					// Each value goes back through the package mapper, so nested values use their
					// own registered exporters.
					global::LitJson.JsonMapper.ToJson (field != null ? field.GetValue (obj) : ((PropertyInfo) member).GetValue (obj, null), writer);
				}
				writer.WriteObjectEnd ();
			});
		}

		private static List<MemberInfo> GetMembers (Type type)
		{
			List<MemberInfo> members = new List<MemberInfo> ();
			// Indexers need arguments and write-only properties have no value to write, so both
			// are left out.
			foreach (PropertyInfo property in type.GetProperties ())
				if (property.CanRead && property.GetIndexParameters ().Length == 0)
					members.Add (property);
			members.AddRange (type.GetFields ());
			return members;
		}

		private static bool IsIgnored (MemberInfo member, JsonIgnoreWhen when)
		{
			JsonIgnoreAttribute ignore = member.GetCustomAttribute<JsonIgnoreAttribute> ();
			return ignore != null && (ignore.Usage & when) != 0;
		}

		private static object ReadValue (Type type, global::LitJson.JsonData data)
		{
			// An int? target reads as int; the boxed int then unboxes into the nullable.
			type = Nullable.GetUnderlyingType (type) ?? type;
			if (data == null || typeof (global::LitJson.JsonData).IsAssignableFrom (type))
				return data;

			if (data.IsObject) {
				if (type == typeof (object))
					type = typeof (Dictionary<string, object>);
				object instance = Activator.CreateInstance (type);
				IDictionary dictionary = instance as IDictionary;
				Type[] args = type.GetGenericArguments ();
				foreach (string key in data.Keys) {
					if (dictionary != null) {
						// A non-generic dictionary such as Hashtable has no value type, so its
						// values are read as object.
						dictionary[key] = ReadValue (args.Length == 2 ? args[1] : typeof (object), data[key]);
						continue;
					}
					// Keys match public member names exactly, case included. A key with no such
					// member is skipped, and a field wins over a property of the same name.
					FieldInfo field = type.GetField (key, BindingFlags.Public | BindingFlags.Instance);
					PropertyInfo property = type.GetProperty (key, BindingFlags.Public | BindingFlags.Instance);
					if (field != null && !IsIgnored (field, JsonIgnoreWhen.Deserializing))
						field.SetValue (instance, ReadValue (field.FieldType, data[key]));
					else if (property != null && property.CanWrite && !IsIgnored (property, JsonIgnoreWhen.Deserializing))
						property.SetValue (instance, ReadValue (property.PropertyType, data[key]), null);
				}
				return instance;
			}

			if (data.IsArray) {
				if (type == typeof (object))
					type = typeof (List<object>);
				Type elementType = type.IsArray ? type.GetElementType () : type.IsGenericType ? type.GetGenericArguments ()[0] : typeof (object);
				// An array target is filled through a List first and then copied. For example,
				// [1,2] read as int[] gives a List<int> of 1 and 2, then an int[2].
				IList list = (IList) Activator.CreateInstance (type.IsArray ? typeof (List<>).MakeGenericType (elementType) : type);
				for (int i = 0; i < data.Count; i++)
					list.Add (ReadValue (elementType, data[i]));
				if (!type.IsArray)
					return list;
				Array array = Array.CreateInstance (elementType, list.Count);
				list.CopyTo (array, 0);
				return array;
			}

			object value = data.IsString ? (string) data : data.IsInt ? (int) data : data.IsLong ? (long) data : data.IsDouble ? (double) data : (bool) data;
			if (type.IsInstanceOfType (value))
				return value;
			if (type == typeof (Guid))
				return new Guid ((string) value);
			if (type.IsEnum)
				return Enum.ToObject (type, value);
			// For example, JSON 3 read as float is a boxed int, which is converted to 3f. The
			// invariant culture keeps string parsing the same on every device.
			return Convert.ChangeType (value, type, CultureInfo.InvariantCulture);
		}
	}
}
