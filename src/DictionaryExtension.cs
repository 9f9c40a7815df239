/*
 * Dictionary helpers for reading with a fallback and for writing with a rule for existing keys:
 * GetOrSet stores a lazily built value, AddSafely keeps or merges, and SetGuaranteed overwrites or
 * merges.
 */
using System.Collections.Generic;
public static class DictionaryExtension
{
	public delegate V OnNew<V>();
	public static V GetOrSet<K, V>(this Dictionary<K, V> dict, K key, OnNew<V> getNewValue)
	{
		// The factory runs only when the key is absent, so an existing entry is returned
		// untouched.
		if (!dict.ContainsKey(key))
			dict.Add(key, getNewValue());
		return dict[key];
	}

	public static V GetOrDefault<K, V>(this Dictionary<K, V> dict, K key, V defaultValue)
	{
		V value;
		if (dict.TryGetValue(key, out value))
			return value;
		return defaultValue;
	}

	public delegate V OnCollision<V>(V inDictionary, V newValue);
	public static void AddSafely<K, V>(this Dictionary<K, V> dict, K key, V value, OnCollision<V> onCollision = null)
	{
		if (dict.ContainsKey(key))
		{
			if (onCollision == null)
				return;
			dict[key] = onCollision(dict[key], value);
		}
		else
			dict.Add(key, value);
	}

	public static void SetGuaranteed<K, V>(this Dictionary<K, V> dict, K key, V value, OnCollision<V> onCollision = null)
	{
		if (dict.ContainsKey(key))
		{
			if (onCollision == null)
				dict[key] = value;
			else
				dict[key] = onCollision(dict[key], value);
		}
		else
			dict.Add(key, value);
	}

}
