// Stand-in for the Unity engine's animator controller asset (UnityEngine, AnimationModule): RuntimeAnimatorController
// holding a plain state graph (states with their behaviours, transitions on parameters), read from a JSON data file.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>The graph of one layer, as a data file under Game/Resources gives it (the stand-in's own format):
    /// { "states": [{ "name", "length", "speed", "behaviours": [{ "type": "SomeBehaviour", ...its fields }],
    ///                "events": [{ "time" (seconds into the state), "functionName", "stringParameter" }] (its clip's events) }],
    ///   "transitions": [{ "from" (empty: any state), "to", "hasExitTime", "exitTime",
    ///                     "conditions": [{ "parameter", "mode": If|IfNot|Greater|Less|Equals|NotEqual, "threshold" }] }] }.
    /// The first state is the default state.</summary>
    public partial class RuntimeAnimatorController
    {
        [Serializable]
        public class State
        {
            public string name;
            public float length;
            public float speed = 1f;
            [JsonConverter(typeof(BehavioursConverter))]
            public StateMachineBehaviour[] behaviours;
            public AnimationEvent[] events;
            internal int Hash => Animator.StringToHash(name);
        }

        [Serializable]
        public class Transition
        {
            public string from;
            public string to;
            public bool hasExitTime;
            public float exitTime = 1f;
            public Condition[] conditions;
        }

        [Serializable]
        public class Condition
        {
            public string parameter;
            public string mode = "If";
            public float threshold;
        }

        public State[] states;
        public Transition[] transitions;

        // Reads each behaviour as { "type": class name, ...the serialized fields of that class }.
        class BehavioursConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(StateMachineBehaviour[]);
            public override object ReadJson(JsonReader reader, Type objectType, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var list = new List<StateMachineBehaviour>();
                foreach (var item in JArray.Load(reader).OfType<JObject>())
                {
                    var type = EngineSerialization.FindType((string)item["type"]);
                    if (type == null || !typeof(StateMachineBehaviour).IsAssignableFrom(type) || type.IsAbstract)
                        throw new JsonSerializationException("No state machine behaviour named " + item["type"]);
                    var behaviour = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
                    behaviour.name = type.Name;
                    item.Remove("type");
                    JsonUtility.FromJsonOverwrite(item.ToString(), behaviour);
                    list.Add(behaviour);
                }
                return list.ToArray();
            }
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
        }
    }
}
