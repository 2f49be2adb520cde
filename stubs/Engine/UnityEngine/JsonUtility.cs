// Stand-in for the Unity engine (UnityEngine, JSONSerializeModule): JsonUtility, handed on to Newtonsoft.Json with
// Unity's rules — the serialized fields only (public or [SerializeField]), no properties. A reference to an asset is
// written as its name and read from a string as the Resources path of that asset (or, in a scene's data, the path of an
// object of that scene).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => objectType.Assembly == typeof(Object).Assembly
                    ? EngineSerialization.SerializedFields(objectType).Cast<MemberInfo>().ToList()
                    : base.GetSerializableMembers(objectType);
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo) { p.Readable = true; p.Writable = true; }
                return p;
            }
            protected override JsonContract CreateContract(Type objectType)
            {
                var c = base.CreateContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType)) c.Converter = new AssetReferenceConverter();
                return c;
            }
        }

        class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override object ReadJson(JsonReader reader, Type objectType, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return SceneManagement.SceneValues.Find((string)reader.Value, objectType) ?? Resources.Load((string)reader.Value, objectType);
                var target = existing ?? (typeof(ScriptableObject).IsAssignableFrom(objectType) ? ScriptableObject.CreateInstance(objectType) : null);
                if (target == null) { reader.Skip(); return null; }
                var token = Newtonsoft.Json.Linq.JToken.Load(reader);
                using (var r = token.CreateReader()) Serializer.Populate(r, target);
                return target;
            }
            /// <summary>
            /// An object reference is written as its name string. Unity writes an object holding
            /// the instance ID, so JSON from this stub and from Unity differ for such fields.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteValue(((Object)value).name); }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        static JsonSerializer Serializer => JsonSerializer.Create(s_Settings);

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var w = new System.IO.StringWriter();
            using (var jw = new JsonTextWriter(w) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None })
                WriteObject(jw, obj);
            return w.ToString();
        }

        static void WriteObject(JsonTextWriter jw, object obj)
        {
            jw.WriteStartObject();
            foreach (var f in EngineSerialization.SerializedFields(obj.GetType()))
            {
                jw.WritePropertyName(f.Name);
                Serializer.Serialize(jw, f.GetValue(obj), f.FieldType);
            }
            jw.WriteEndObject();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = EngineSerialization.CreateInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            using (var r = new JsonTextReader(new System.IO.StringReader(json)))
                Serializer.Populate(r, objectToOverwrite);
        }
    }
}
