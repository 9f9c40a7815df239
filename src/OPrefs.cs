/*
 * Wraps PlayerPrefs and keeps its own index of every key used through it, together with the type
 * it was first used as, so the keys can be listed. The index is a JSON-serialized KeyPair stored
 * under its own PlayerPrefs entry. Initialize loads it lazily, and SaveKeys rewrites it when a new
 * key appears, a key is deleted, or Save is called. Getters register keys too, so reading an
 * absent key still adds it to the index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class OPrefs
{
    /// <summary>
    /// Parallel lists: list[i] is a key and types[i] is its type. The set mirrors the list for fast
    /// lookup and is not serialized.
    /// </summary>
    [Serializable]
    class KeyPair
    {
        [NonSerialized]
        public HashSet<string> set = new HashSet<string>();

        [SerializeField]
        public List<ValueType> types = new List<ValueType>();

        [SerializeField]
        public List<string> list = new List<string>();
    }

    private enum ValueType
    {
        Any,
        String,
        Int,
        Float
    }
    private static KeyPair keys;
    private static string keysKey;

    /// <summary>
    /// When false, newly registered or deleted keys change only the in-memory index until Save is
    /// called.
    /// </summary>
    public static bool autoSave = true;

    /// <summary>
    /// Loads only once, since keys stays non-null afterwards; a missing or near-empty stored entry
    /// starts a fresh empty index.
    /// </summary>
    private static void Initialize()
    {
        if (keys == null)
        {
            keysKey = Platformify("__OPrefs_keys");
            string val = PlayerPrefs.GetString(keysKey);
            if (val.Length > 2)
            {
                keys = JsonUtility.FromJson<KeyPair>(val);
                // JsonUtility does not fill the NonSerialized set, so it is rebuilt from the
                // loaded list.
                keys.set = new HashSet<string>(keys.list);
            }
            else
            {
                keys = new KeyPair();
            }
        }
    }
    private static StringBuilder stringBuilder = new StringBuilder(0, 255);
    private static void PrintAll()
    {
        string txt = "";
        for (int i = 0; i < keys.list.Count; i++)
        {
            string key = keys.list[i];
            switch (keys.types[i])
            {
                case ValueType.String:
                    txt += key + ": \"" + PlayerPrefs.GetString(key, PlayerPrefs.GetString(key)) + "\"\n";
                    break;

                case ValueType.Int:
                    txt += key + ": " + PlayerPrefs.GetString(key, PlayerPrefs.GetInt(key).ToString()) + "\n";
                    break;

                case ValueType.Float:
                    txt += key + ": " + PlayerPrefs.GetString(key, PlayerPrefs.GetFloat(key).toNumberString(6)) + "\n";
                    break;

                default:
                    txt += key + ": unsupported type " + "\n";
                    break;
            }
        }
        Debug.Log(txt);
    }

    private static string Platformify(string key)
    {
        return key;
    }

    private static void SaveKeys()
    {
        Initialize();
        PlayerPrefs.SetString(keysKey, JsonUtility.ToJson(keys));
    }

    private static string HandleKey(string key, ValueType valueType)
    {
        Initialize();
        key = Platformify(key);
        // Only the first call for a key records its type; later calls with another type leave the
        // stored type as it was.
        if (!keys.set.Contains(key))
        {
            keys.set.Add(key);
            keys.list.Add(key);
            keys.types.Add(valueType);
            if (autoSave) SaveKeys();
        }
        return key;
    }

    public static List<string> GetKeys()
    {
        Initialize();
        return new List<string>(keys.list);
    }

    /// <summary>
    /// Enumerates the live list, so any getter or setter that registers a new key during
    /// enumeration invalidates the enumerator.
    /// </summary>
    public static System.Collections.Generic.IEnumerator<string> Keys
    {
        get
        {
            Initialize();
            return keys.list.GetEnumerator();
        }
    }

    /// <summary>
    /// Removes all keys and values from the preferences. Use with caution.
    /// </summary>
    public static void DeleteAll()
    {
        Initialize();
        // This also erases the stored index entry, which SaveKeys writes back, empty, only when
        // autoSave is on.
        PlayerPrefs.DeleteAll();

        keys.list.Clear();
        keys.set.Clear();
        keys.types.Clear();
        if (autoSave) SaveKeys();
        Debug.LogWarning("All player prefs deleted!");
    }

    public static void DeleteKey(string key)
    {
        Initialize();
        key = Platformify(key);
        PlayerPrefs.DeleteKey(key);

        // The key's position is used to remove its types entry as well, which keeps the two lists
        // aligned.
        int index = keys.list.IndexOf(key);
        if (index >= 0)
        {
            keys.list.RemoveAt(index);
            if (index < keys.types.Count) keys.types.RemoveAt(index);
        }
        keys.set.Remove(key);

        if (autoSave) SaveKeys();
        Debug.LogWarning("Key deleted: " + key);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(HandleKey(key, ValueType.Float));
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(HandleKey(key, ValueType.Float), defaultValue);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(HandleKey(key, ValueType.Int));
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(HandleKey(key, ValueType.Int), defaultValue);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(HandleKey(key, ValueType.String));
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(HandleKey(key, ValueType.String), defaultValue);
    }

    public static bool HasKey(string key)
    {
        // Skips HandleKey, so checking a key never adds it to the index.
        return PlayerPrefs.HasKey(Platformify(key));
    }

    public static void Save()
    {
        // Writes the index first, so PlayerPrefs.Save persists it with the values even when
        // autoSave is off.
        SaveKeys();
        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(HandleKey(key, ValueType.Float), value);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(HandleKey(key, ValueType.Int), value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(HandleKey(key, ValueType.String), value);
    }
}
