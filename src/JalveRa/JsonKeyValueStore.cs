/*
 * Parses a JSON object with LitJson into a string-keyed dictionary tree and reads or writes values
 * by dotted paths that walk nested dictionaries. GetAllData serializes the current tree back to
 * JSON.
 */
using System;
using MidaVel.Plugin.LitJson;
using System.Collections.Generic;

namespace JalveRa
{
    public class JsonKeyValueStore
    {
        public JsonKeyValueStore(string data)
        {
            Data = JsonMapper.ToObject<Dictionary<string, object>>(data);
        }

        private Dictionary<string, object> Data;

        /// <summary>
        /// A null or missing value gives defaultValue. Otherwise the value is unboxed directly, so
        /// T must match the stored type.
        /// </summary>
        public T GetData<T>(string dataKey, T defaultValue)
        {
            object result = GetData(dataKey);

            if (result == null)
            {
                return defaultValue;
            }
            else
            {
                return (T)result;
            }
        }

        public object GetData(string dataKey)
        {
            Dictionary<string, object> nextNode = Data;

            // Each pass descends into the child named before the first dot. If a segment is
            // missing, the walk stops and the remaining text, dots included, is looked up as one
            // key. For example, "a.x.c" with no x looks for "x.c" inside a.
            while (dataKey.Contains("."))
            {
                int dotIndex = dataKey.IndexOf('.');
                string currentNodeKey = dataKey.Substring(0, dotIndex);

                if (nextNode.ContainsKey(currentNodeKey))
                {
                    // Every intermediate value must be a Dictionary<string, object>; anything else
                    // throws InvalidCastException.
                    nextNode = (Dictionary<string, object>)nextNode[currentNodeKey];
                }
                else
                {
                    break;
                }

                dataKey = dataKey.Substring(dotIndex + 1);
            }

            if (nextNode.ContainsKey(dataKey))
            {
                return nextNode[dataKey];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same walk, then creates or replaces the key in the node reached. A missing
        /// segment is not created, so "a.x.c" with no x stores the literal key "x.c" in a.
        /// </summary>
        public void SetData(string dataKey, object value)
        {
            Dictionary<string, object> nextNode = Data;

            while (dataKey.Contains("."))
            {
                int dotIndex = dataKey.IndexOf('.');
                string currentNodeKey = dataKey.Substring(0, dotIndex);

                if (nextNode.ContainsKey(currentNodeKey))
                {
                    nextNode = (Dictionary<string, object>)nextNode[currentNodeKey];
                }
                else
                {
                    break;
                }

                dataKey = dataKey.Substring(dotIndex + 1);
            }

            //And when we are at the last node we set the wanted data
            nextNode[dataKey] = value;
        }

        public string GetAllData()
        {
            return JsonMapper.ToJson(Data);
        }
    }
}
