// Stand-in for UnityEngine's PlayerPrefs, kept in a text file (one key a line, written at every change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        // Line format: escaped key, TAB, type letter (i or s), TAB, escaped value.
        // Escapes: \\ for a backslash, \t for a tab, \n for a line feed, \r for a carriage return.
        const string DefaultFile = "PlayerPrefs.txt";

        static readonly Dictionary<string, KeyValuePair<char, string>> _values = new Dictionary<string, KeyValuePair<char, string>>();
        static string _path;

        public static int GetInt(string key, int defaultValue = 0)
        {
            string text;
            if (TryGet(key, 'i', out text))
            {
                return int.Parse(text, CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string text;
            if (TryGet(key, 's', out text))
            {
                return text;
            }
            return defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? string.Empty);
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            if (_values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            _values.Clear();
            Write();
        }

        // Points the preferences at a file and loads what it holds (nothing when it does not exist).
        internal static void UseFile(string path)
        {
            // Unity keeps preferences per application in a platform store; this stub keeps them in
            // one text file instead, and a relative path, the default one included, resolves
            // against the process's current directory.
            _path = Path.GetFullPath(string.IsNullOrEmpty(path) ? DefaultFile : path);
            _values.Clear();
            if (!File.Exists(_path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(_path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3 || parts[1].Length != 1)
                {
                    continue;
                }
                _values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
            }
        }

        static void EnsureLoaded()
        {
            if (_path == null)
            {
                UseFile(DefaultFile);
            }
        }

        static bool TryGet(string key, char type, out string text)
        {
            EnsureLoaded();
            KeyValuePair<char, string> entry;
            if (key != null && _values.TryGetValue(key, out entry) && entry.Key == type)
            {
                text = entry.Value;
                return true;
            }
            text = null;
            return false;
        }

        static void Set(string key, char type, string text)
        {
            EnsureLoaded();
            _values[key] = new KeyValuePair<char, string>(type, text);
            Write();
        }

        static void Write()
        {
            var builder = new StringBuilder();
            foreach (var pair in _values)
            {
                builder.Append(Escape(pair.Key)).Append('\t').Append(pair.Value.Key).Append('\t').Append(Escape(pair.Value.Value)).Append('\n');
            }
            string folder = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(_path, builder.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string text)
        {
            var builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    i++;
                    switch (text[i])
                    {
                        case 't': builder.Append('\t'); break;
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        default: builder.Append(text[i]); break;
                    }
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
