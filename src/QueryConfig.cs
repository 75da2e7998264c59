using System;
using UnityEngine;

/// <summary>
/// Key/value settings of the game. An unset key reads as an empty string.
/// </summary>
public class QueryConfig : MonoBehaviour {

	public string getConfigValue(string key)
	{
		object value = GameDatabase.Scalar("SELECT value FROM config WHERE key = @p0", key);
		return value == null ? string.Empty : Convert.ToString(value);
	}

	public void updateConfigValue(string key, string value)
	{
		GameDatabase.Execute("INSERT INTO config (key, value) VALUES (@p0, @p1) ON CONFLICT(key) DO UPDATE SET value = @p1", key, value);
	}
}
