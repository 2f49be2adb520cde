/*
 * Implements a key-value store where each key is a file directly under
 * Application.persistentDataPath and the value is that file's contents. Typed setters write the
 * value's ToString text. Typed getters read it back through GetString and TryParse, so both a
 * missing file and unparsable text yield the caller's default.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MidaVel.Plugin.Backend
{
    public static class PVStorage
    {
        public static void SetFloat(string key, float val)
        {
            // Written with ToString in the current culture and read back by float.TryParse in the
            // current culture, so the reading culture must match the writing one for the value to
            // survive.
            SetString(key, val.ToString());
        }

        public static void SetInt(string key, int val)
        {
            SetString(key, val.ToString());
        }

        public static void SetLong(string key, int val)
        {
            SetString(key, val.ToString());
        }

        public static void SetBool(string key, bool val)
        {
            SetString(key, val.ToString());
        }

        public static void SetString(string key, string val)
        {
            // Overwrites any existing file for the key; there is no exception handling here, so
            // I/O failures reach the caller.
            File.WriteAllText(UnityEngine.Application.persistentDataPath + "/" + key, val, Encoding.UTF8);
        }

        public static void SetBytes(string key, byte[] bytes)
        {
            File.WriteAllBytes(UnityEngine.Application.persistentDataPath + "/" + key, bytes);
        }

        public static float GetFloat(string key, float _default)
        {
            float result;

            // GetString returns null for a missing file, and TryParse of null returns false, which
            // selects the default.
            return float.TryParse(GetString(key, null), out result) ? result : _default;
        }

        public static int GetInt(string key, int _default = 0)
        {
            int result;

            return int.TryParse(GetString(key, null), out result) ? result : _default;
        }

        public static long GetLong(string key, long _default)
        {
            long result;

            return long.TryParse(GetString(key, null), out result) ? result : _default;
        }

        public static bool GetBool(string key, bool _default = false)
        {
            bool result;

            // bool.ToString writes "True"/"False", which bool.TryParse accepts case-insensitively.
            return bool.TryParse(GetString(key, null), out result) ? result : _default;
        }

        public static string GetString(string key, string _default = null)
        {
            try
            {
                // Any read failure, not only a missing file, falls back to the default.
                return File.ReadAllText(UnityEngine.Application.persistentDataPath + "/" + key, Encoding.UTF8);
            }
            catch
            {
                return _default;
            }
        }

        public static byte[] GetBytes(string key, byte[] _default)
        {
            try
            {
                return File.ReadAllBytes(UnityEngine.Application.persistentDataPath + "/" + key);
            }
            catch
            {
                return _default;
            }
        }

        public static string GetFilePath(string key, string _default)
        {
            if (File.Exists(UnityEngine.Application.persistentDataPath + "/" + key))
            {
                return UnityEngine.Application.persistentDataPath + "/" + key;
            }

            return _default;
        }

        public static bool HasKey(string key)
        {
            return File.Exists(UnityEngine.Application.persistentDataPath + "/" + key);
        }

        public static void DeleteKey(string key)
        {
            string filePath = UnityEngine.Application.persistentDataPath + "/" + key;
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public static void DeleteAll()
        {
            // Removes every file directly in persistentDataPath, including files not written
            // through this class; subdirectories are left untouched.
            var filePaths = Directory.GetFiles(UnityEngine.Application.persistentDataPath);

            foreach (var filePath in filePaths)
            {
                File.Delete(filePath);
            }
        }

        public static List<string> Keys()
        {
            var res = new List<string>();
            var filePaths = Directory.GetFiles(UnityEngine.Application.persistentDataPath);

            foreach (var filePath in filePaths)
            {
                // Keys are bare file names, so they match the key strings passed to the other
                // methods.
                res.Add(Path.GetFileName(filePath));
            }

            return res;
        }
    }
}
