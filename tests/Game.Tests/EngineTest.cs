using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts a fresh player: no objects, no scenes, game time at zero, an empty persistent folder,
    /// and the game's static state as it was before the first test (as in a new process).</summary>
    public abstract class EngineTest : IDisposable
    {
        static readonly List<(FieldInfo field, object value)> s_Statics = SnapshotStatics();

        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineSettings.PersistentDataPath = DataPath;
            EngineLoop.Reset();
            RestoreStatics();
            Debug.Messages.Clear();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }

        /// <summary>The errors and exceptions logged so far.</summary>
        protected static List<string> Errors => Debug.Messages.Where(m => m.Key == LogType.Error || m.Key == LogType.Exception).Select(m => m.Value).ToList();

        static bool IsGameType(Type t) => !t.IsGenericTypeDefinition && t.Namespace?.StartsWith("UnityEngine") != true
            && t.Namespace?.StartsWith("TMPro") != true && t.Namespace?.StartsWith("I2") != true;

        static List<(FieldInfo, object)> SnapshotStatics()
        {
            var fields = typeof(MainApplication).Assembly.GetTypes().Where(IsGameType)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && (!f.IsInitOnly || typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray || IsSet(f.FieldType)));
            var result = new List<(FieldInfo, object)>();
            foreach (var f in fields)
            {
                try
                {
                    var value = f.GetValue(null);
                    // For a readonly collection, only its size is kept.
                    result.Add((f, f.IsInitOnly ? (object)(value == null ? -1 : (int)value.GetType().GetProperty("Count").GetValue(value)) : value));
                }
                catch (TypeInitializationException) { }
            }
            return result;
        }

        static bool IsSet(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>);

        static void RestoreStatics()
        {
            foreach (var (field, value) in s_Statics)
            {
                if (field.IsInitOnly)
                {
                    // A readonly collection can't be replaced: one that started empty is emptied again.
                    if (!Equals(value, 0)) continue;
                    var current = field.GetValue(null);
                    if (current is IList list && !list.IsFixedSize) list.Clear();
                    else if (current != null) field.FieldType.GetMethod("Clear").Invoke(current, null);
                }
                else field.SetValue(null, value);
            }
        }
    }
}
