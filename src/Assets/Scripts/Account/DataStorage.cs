/*
 * Passes every int and string read and write straight to Unity PlayerPrefs. Every stored value and
 * every registered storage user shares one instance.
 */
using UnityEngine;

namespace PrireRel.Account
{
    /// <summary>
    /// Key/value store behind every stored value, kept in PlayerPrefs.
    /// </summary>
    public class DataStorage
    {
        internal int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        internal void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        internal string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        internal void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        internal void DeleteKey(string key)
        {
            // Once a key is deleted, later reads return whatever default the caller passes in.
            PlayerPrefs.DeleteKey(key);
        }
    }
}
