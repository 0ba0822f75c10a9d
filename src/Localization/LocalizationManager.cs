/*
 * Holds one locale's key-to-text table and answers lookups, returning the key itself when no text
 * is found. The table is filled from a JSON file in StreamingAssets. Only the first instance
 * survives scene loads; later copies destroy themselves in Awake. Each reload replaces the whole
 * table, and IsLoaded is false while the file is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Localization
{
    public enum Locale
    {
        JP,
        EN
    }

    /// <summary>
    /// JsonUtility reads the file into this shape: an "items" array whose entries each hold "key"
    /// and "value".
    /// </summary>
    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }

    [Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// Loads the texts of one locale from a file in StreamingAssets. The game starts in JP.
    /// </summary>
    public class LocalizationManager : MonoBehaviour
    {
        public static LocalizationManager Instance;
        public Locale CurrentLocale;
        public bool IsLoaded;

        private Dictionary<string, string> _localizedText = new Dictionary<string, string>();

        void Awake()
        {
            if (Instance)
                DestroyImmediate(gameObject);
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                ReloadLocalizedData("localizedEntries_jp.json", Locale.JP);
            }
        }

        public void ReloadLocalizedData(string fileName, Locale locale)
        {
            IsLoaded = false;
            // A new dictionary drops the previous locale's entries, so keys missing from the new
            // file fall back to the key rather than to old text.
            _localizedText = new Dictionary<string, string>();

            string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
            if (File.Exists(filePath))
            {
                LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(filePath));
                foreach (LocalizationItem item in loadedData.items)
                {
                    // If a key appears twice in the file, its last value wins.
                    _localizedText[item.key] = item.value;
                }
            }
            else
            {
                // When the file is missing, the table stays empty, so every lookup returns its
                // key. The locale is still switched and IsLoaded still becomes true.
                Debug.LogError("Cannot find localization file: " + fileName);
            }

            CurrentLocale = locale;
            IsLoaded = true;
        }

        /// <summary>
        /// The current locale's text, or the key itself where there is none.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            string value;
            // A null key returns null here, since TryGetValue would throw on it.
            if (key != null && _localizedText.TryGetValue(key, out value))
                return value;
            return key;
        }
    }
}
