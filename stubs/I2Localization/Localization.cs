// Stand-in for I2 Localization: terms looked up in Resources/I2Languages.json, the chosen language kept in PlayerPrefs.
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string PrefKey = "I2 Language";
        static JSONNode table;

        internal static JSONNode Table => table ??= JSON.Parse(((TextAsset)Resources.Load("I2Languages")).text);

        public static List<string> GetAllLanguages()
        {
            var list = new List<string>();
            foreach (JSONNode n in Table["Languages"]) list.Add(n.Value);
            return list;
        }

        public static bool HasLanguage(string language) => GetAllLanguages().Contains(language);

        public static string CurrentLanguage
        {
            get { string l = PlayerPrefs.GetString(PrefKey, ""); return HasLanguage(l) ? l : GetAllLanguages()[0]; }
            set { if (HasLanguage(value)) PlayerPrefs.SetString(PrefKey, value); }
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            JSONNode texts = LocalizationManager.Table["Terms"][term];
            return texts == null ? null : texts[LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage)];
        }
    }
}
