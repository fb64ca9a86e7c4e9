// Stand-in for the AutoLocalization package's table of texts by id and language.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AutoLocalization
{
    public class LocalizationData : SingletonScriptableObject<LocalizationData>
    {
        const string LanguageKey = "AutoLocalization.Language";

        // UTF-8, tab-separated: a header "id" then one AvailableLanguage name a column; then one id and its texts a line.
        public TextAsset table;

        Dictionary<string, Dictionary<AvailableLanguage, string>> _texts;
        TextAsset _parsed;
        bool _languageLoaded;
        AvailableLanguage _language;
        Font _font;

        public event Action OnUpdateLocalizer;

        // Kept in PlayerPrefs, English until changed.
        public AvailableLanguage CurrentLanguage
        {
            get
            {
                if (!_languageLoaded)
                {
                    _languageLoaded = true;
                    AvailableLanguage stored;
                    if (Enum.TryParse(PlayerPrefs.GetString(LanguageKey, AvailableLanguage.English.ToString()), out stored))
                    {
                        _language = stored;
                    }
                }
                return _language;
            }
        }

        // The text in the current language, else in English, else the id itself.
        public string GetLocalizedText(string id)
        {
            if (id == null)
            {
                return string.Empty;
            }
            Dictionary<AvailableLanguage, string> row;
            if (Texts.TryGetValue(id, out row))
            {
                string text;
                if (row.TryGetValue(CurrentLanguage, out text) && text.Length > 0)
                {
                    return text;
                }
                if (row.TryGetValue(AvailableLanguage.English, out text) && text.Length > 0)
                {
                    return text;
                }
            }
            return id;
        }

        public Font GetLocalizedFont()
        {
            if (_font == null)
            {
                _font = new Font("LocalizedFont");
            }
            return _font;
        }

        public void ChangeLanguage(AvailableLanguage language)
        {
            _languageLoaded = true;
            _language = language;
            PlayerPrefs.SetString(LanguageKey, language.ToString());
            Debug.Log("Language: " + language);
            if (OnUpdateLocalizer != null)
            {
                OnUpdateLocalizer();
            }
        }

        Dictionary<string, Dictionary<AvailableLanguage, string>> Texts
        {
            get
            {
                if (_texts == null || !ReferenceEquals(_parsed, table))
                {
                    _parsed = table;
                    _texts = Parse(table == null ? string.Empty : table.text);
                }
                return _texts;
            }
        }

        static Dictionary<string, Dictionary<AvailableLanguage, string>> Parse(string text)
        {
            var texts = new Dictionary<string, Dictionary<AvailableLanguage, string>>();
            string[] lines = text.Split('\n');
            string[] header = lines[0].TrimEnd('\r').TrimStart('\uFEFF').Split('\t');
            var columns = new AvailableLanguage?[header.Length];
            for (int i = 1; i < header.Length; i++)
            {
                AvailableLanguage language;
                if (Enum.TryParse(header[i].Trim(), out language))
                {
                    columns[i] = language;
                }
            }

            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].TrimEnd('\r').Split('\t');
                if (cells[0].Length == 0)
                {
                    continue;
                }
                var row = new Dictionary<AvailableLanguage, string>();
                for (int i = 1; i < cells.Length && i < columns.Length; i++)
                {
                    if (columns[i].HasValue)
                    {
                        row[columns[i].Value] = cells[i];
                    }
                }
                texts[cells[0]] = row;
            }
            return texts;
        }
    }
}
