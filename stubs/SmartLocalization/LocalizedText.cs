// Stand-in for Smart Localization (the game's modified copy): a LocalizedText puts the text for
// its key into its Text, read from the plain key=value language file that ships with the game
// (Localization/en.txt next to the program).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get { return instance ?? (instance = new LanguageManager()); }
        }

        private LanguageManager()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Localization", "en.txt");
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split > 0) texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }

        /// <summary>The text for the key; a missing key gives the key itself.</summary>
        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out var text) ? text : key;
        }
    }
}

namespace SmartLocalization.Editor
{
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey;
        public Text textObject;

        private void Awake()
        {
            if (textObject == null) textObject = GetComponent<Text>();
        }

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(localizedKey)) ApplyText();
        }

        /// <summary>Sets the key; with updateText the text is shown at once, otherwise when enabled.</summary>
        public void SetKey(string key, bool updateText = true)
        {
            localizedKey = key;
            if (updateText) ApplyText();
        }

        private void ApplyText()
        {
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
