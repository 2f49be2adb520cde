/*
 * Finds event classes in assemblies by reflection and turns JSON arrays of event records into
 * typed wrappers. LogicClassDirectory scans exported types once, when it is built: it records
 * IGameEvent and IPlayerEvent implementers by simple type name and creates a resource version
 * factory, and construction fails if no factory class was found. The two parse methods then look
 * up each record's "evt" name in those maps and use LitJson to deserialize the record's "data"
 * into that type. Every record yields one wrapper, including records that fail or name an unknown
 * type; those are logged and come back partly filled.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using MidaVel.Plugin.LitJson;
using JalveRa.Events;
using JalveRa.Interfaces;
using UnityEngine;

namespace JalveRa
{
    public struct GameEventWrapper
    {
        public string name;
        public string version;
        public string playerID;
        public long time;

        public IGameEvent evt;

        public GameEventWrapper(IGameEvent evt, string version, string playerID, long time)
        {
            // The name comes from the runtime type's simple name, the same key LogicClassDirectory
            // uses for its maps.
            name = evt.GetType().Name;
            this.time = time;
            this.version = version;
            this.playerID = playerID;

            this.evt = evt;
        }

        public GameEventWrapper(IGameEvent evt, string version, long time)
        {
            name = evt.GetType().Name;
            this.time = time;
            this.version = version;
            // Set to string.Empty, not left null, when no player is given.
            playerID = string.Empty;

            this.evt = evt;
        }
    }

    public struct PlayerEventWrapper
    {
        public string name;
        public string version;
        public string playerID;
        public long time;

        public IPlayerEvent evt;
        /// <summary>
        /// Starts at 0 here; the parser overwrites it only when the record has a "v" key.
        /// </summary>
        public uint v;

        public PlayerEventWrapper(IPlayerEvent evt, string version, string playerID, long time)
        {
            name = evt.GetType().Name;
            this.time = time;
            this.version = version;
            this.playerID = playerID;

            this.evt = evt;
            v = 0;
        }
    }

    public class LogicClassDirectory
    {
        /// <summary>
        /// Keyed by Type.Name without namespace, so two event classes with the same simple name
        /// collide and only the first one scanned is kept.
        /// </summary>
        private readonly Dictionary<string, Type> _gameEventClasses = new Dictionary<string, Type>();
        private readonly Dictionary<string, Type> _playerEventClasses = new Dictionary<string, Type>();

        public LogicClassDirectory(IEnumerable<Assembly> assemblies)
        {
            // Scan all the classes in logic and find those which can be logic events
            foreach (var assembly in assemblies)
            {
                Debug.Log($"Loading classes from {assembly.FullName}");
                LoadLogicClasses(assembly);
            }

            // Checked only after every assembly is scanned, because the factory may come from any
            // of them.
            if (ResourceVersionFactory == null)
            {
                throw new InvalidOperationException("There is no resource version factory in the logic DLL. Please add one to use this DLL.");
            }

            Debug.Log($"Classes loaded. Game: {_gameEventClasses.Count}. Player: {_playerEventClasses.Count}");
        }

        public IResourceVersionFactory ResourceVersionFactory { get; private set; }

        private void LoadLogicClasses(Assembly assembly)
        {
            foreach (var type in assembly.GetExportedTypes())
            {
                // IsClass skips interfaces, including IResourceVersionFactory itself. Each later
                // matching class replaces the earlier instance, so the last one scanned is kept.
                // Activator.CreateInstance needs a public parameterless constructor.
                if (type.IsClass && typeof(IResourceVersionFactory).IsAssignableFrom(type))
                {
                    ResourceVersionFactory = (IResourceVersionFactory)Activator.CreateInstance(type);
                }

                // These checks are independent, so a type implementing both interfaces is
                // registered in both maps.
                if (typeof(IGameEvent).IsAssignableFrom(type))
                {
                    // if already there is a similar class in the design, print a warning.
                    if (_gameEventClasses.ContainsKey(type.Name))
                    {
                        Debug.unityLogger.Log(LogType.Warning, "There is already a GameEvent class called " + type.Name);
                    }
                    else
                    {
                        _gameEventClasses.Add(type.Name, type);
                    }
                }

                if (typeof(IPlayerEvent).IsAssignableFrom(type))
                {
                    // if already there is a similar class in the design, print a warning.
                    if (_playerEventClasses.ContainsKey(type.Name))
                    {
                        Debug.unityLogger.Log(LogType.Warning,
                            "There is already a PlayerEvent class called " + type.Name);
                    }
                    else
                    {
                        _playerEventClasses.Add(type.Name, type);
                    }
                }
            }
        }

        /// <summary>
        /// A lazy iterator: the JSON is parsed only when enumeration starts, and again on each new
        /// enumeration. Each array element needs "evt", "version", "time" and "data" keys, and may
        /// have "playerId".
        /// </summary>
        public IEnumerable<GameEventWrapper> GetGameEventsInstance(string json)
        {
            var events = JsonMapper.ToObject<Dictionary<string, object>[]>(json);

            foreach (Dictionary<string, object> evt in events)
            {
                var wrapper = new GameEventWrapper();
                try
                {
                    // A missing "evt" key throws, and the catch below logs it with the name still
                    // null.
                    wrapper.name = evt["evt"].ToString();

                    if (_gameEventClasses.ContainsKey(wrapper.name))
                    {
                        wrapper.version = evt["version"].ToString();
                        // Going through ToString lets both a JSON number and a numeric string
                        // parse, so 42 and "42" both give 42L.
                        wrapper.time = long.Parse(evt["time"].ToString());

                        if (evt.Keys.Contains("playerId"))
                        {
                            wrapper.playerID = evt["playerId"].ToString();
                        }

                        // The data object is written back to a JSON string because ToObject with a
                        // runtime Type takes text.
                        string eventData = JsonMapper.ToJson(evt["data"]);
                        wrapper.evt = JsonMapper.ToObject(_gameEventClasses[wrapper.name], eventData) as IGameEvent;

                        // Copies the record's timestamp onto the event, so the event object
                        // carries the same time as its wrapper.
                        if (wrapper.evt is BaseEvent)
                            (wrapper.evt as BaseEvent).Time = wrapper.time;
                    }
                    else
                    {
                        Debug.unityLogger.Log(LogType.Error, "Parsing event", "The game event did not exist in the backend: " + wrapper.name);
                    }
                }
                catch (Exception e)
                {
                    Debug.unityLogger.Log(LogType.Error, "Parsing event",
                        string.Format("Exception while parsing game event {0}:\n{1}", wrapper.name, e.Message));
                }

                // Outside the try because C# forbids yield return inside a try that has a catch.
                // Yielding on failure keeps one output per input record.
                yield return wrapper;
            }
        }

        /// <summary>
        /// Works the same way as GetGameEventsInstance, plus the optional "v" field; its error logs
        /// do not include the event name.
        /// </summary>
        public IEnumerable<PlayerEventWrapper> GetPlayerEventInstance(string json)
        {
            var events = JsonMapper.ToObject<Dictionary<string, object>[]>(json);

            foreach (Dictionary<string, object> evt in events)
            {
                var wrapper = new PlayerEventWrapper();
                try
                {
                    wrapper.name = evt["evt"].ToString();

                    if (_playerEventClasses.ContainsKey(wrapper.name))
                    {
                        wrapper.version = evt["version"].ToString();
                        wrapper.time = long.Parse(evt["time"].ToString());

                        if (evt.Keys.Contains("playerId"))
                        {
                            wrapper.playerID = evt["playerId"].ToString();
                        }

                        string eventData = JsonMapper.ToJson(evt["data"]);
                        wrapper.evt = JsonMapper.ToObject(_playerEventClasses[wrapper.name], eventData) as IPlayerEvent;

                        if (evt.ContainsKey("v"))
                            wrapper.v = (uint)(int)evt["v"];

                        if (wrapper.evt is BaseEvent)
                            (wrapper.evt as BaseEvent).Time = wrapper.time;
                    }
                    else
                    {
                        Debug.unityLogger.Log(LogType.Error, "Parsing event", "The player event did not exist in the backend");
                    }
                }
                catch (Exception e)
                {
                    Debug.unityLogger.Log(LogType.Error, "Parsing event", "Exception while parsing player event:\n" + e.Message);
                }

                yield return wrapper;
            }
        }
    }

    /// <summary>
    /// Carries only a message.
    /// </summary>
    public class LogicException : Exception
    {
        public LogicException(string message): base(message)
        {
        }
    }
}
