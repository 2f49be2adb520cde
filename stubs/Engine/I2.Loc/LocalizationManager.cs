// Stand-in for I2 Localization (I2.Loc): LocalizationManager, LanguageSource and LanguageSourceData. The global language
// source is the data file Resources/I2Languages.json (languages with their codes, and each term's translations in
// that order); sources that the code registers are searched after it. A term no source has comes back as null.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        internal readonly List<KeyValuePair<string, string>> m_Languages = new List<KeyValuePair<string, string>>();
        internal readonly Dictionary<string, string[]> m_Terms = new Dictionary<string, string[]>();

        internal int LanguageIndex(string language) => m_Languages.FindIndex(l => l.Key == language);

        internal string Translate(string term, string language)
        {
            int i = LanguageIndex(language);
            if (i < 0 || term == null || !m_Terms.TryGetValue(term, out var translations) || i >= translations.Length) return null;
            return string.IsNullOrEmpty(translations[i]) ? null : translations[i];
        }

        /// <summary>Reads {"languages":[{"name","code"}...], "terms":{"Term":["first language", "second"...]}}.</summary>
        internal static LanguageSourceData FromJson(string json)
        {
            var data = new LanguageSourceData();
            var root = JObject.Parse(json);
            foreach (var l in root["languages"] ?? new JArray())
                data.m_Languages.Add(new KeyValuePair<string, string>((string)l["name"], (string)l["code"]));
            foreach (var p in (JObject)root["terms"] ?? new JObject())
                data.m_Terms[p.Key] = p.Value.Select(v => (string)v).ToArray();
            return data;
        }
    }

    /// <summary>A language source on a prefab; its terms would be serialized there, so a placeholder's source is empty.</summary>
    public class LanguageSource : MonoBehaviour
    {
        [System.NonSerialized] LanguageSourceData m_SourceData;
        public LanguageSourceData SourceData => m_SourceData ?? (m_SourceData = new LanguageSourceData());
    }

    public static class LocalizationManager
    {
        const string GlobalSource = "I2Languages";
        static List<LanguageSourceData> s_Sources;
        static string s_Language, s_LanguageCode;

        static LocalizationManager() { EngineLoop.OnReset += () => { s_Sources = null; s_Language = s_LanguageCode = null; }; }

        static List<LanguageSourceData> Sources
        {
            get
            {
                if (s_Sources != null) return s_Sources;
                s_Sources = new List<LanguageSourceData>();
                var asset = Resources.Load<TextAsset>(GlobalSource);
                if (asset != null) s_Sources.Add(LanguageSourceData.FromJson(asset.text));
                var system = Application.systemLanguage.ToString();
                var first = s_Sources.SelectMany(s => s.m_Languages).Select(l => l.Key).FirstOrDefault();
                SetLanguage(HasLanguage(system) ? system : first);
                return s_Sources;
            }
        }

        static void SetLanguage(string language)
        {
            s_Language = language;
            s_LanguageCode = Sources.SelectMany(s => s.m_Languages).FirstOrDefault(l => l.Key == language).Value ?? "";
        }

        public static string CurrentLanguage
        {
            get { var _ = Sources; return s_Language; }
            set { SetLanguage(value); }
        }

        public static string CurrentLanguageCode
        {
            get { var _ = Sources; return s_LanguageCode; }
        }

        public static bool HasLanguage(string language) => Sources.Any(s => s.LanguageIndex(language) >= 0);

        public static string GetTranslation(string term)
        {
            foreach (var source in Sources)
            {
                var t = source.Translate(term, CurrentLanguage);
                if (t != null) return t;
            }
            return null;
        }

        public static void RegisterSource(LanguageSourceData source)
        {
            if (source != null && !Sources.Contains(source)) Sources.Add(source);
        }

        public static void UnRegisterSource(LanguageSource source)
        {
            Sources.Remove(source.SourceData);
        }

        /// <summary>Nothing to refresh: the sources are read when asked.</summary>
        public static void UpdateSources() { }

        /// <summary>The code has no Localize components, so there are no texts to refresh.</summary>
        public static void LocalizeAll(bool force) { }
    }
}
