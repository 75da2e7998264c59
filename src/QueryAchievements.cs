using System.Collections.Generic;
using UnityEngine;

public class QueryAchievements : MonoBehaviour {

	/// <summary>
	/// carIdx is 0-based: track 2, index 0 and "topspeed" give "grp.com.quadabex.fdtopspeed.t2.c1".
	/// </summary>
	public string buildAchievementIDString(int trackId, int carIdx, string kind)
	{
		return "grp.com.quadabex.fd" + kind + ".t" + trackId + ".c" + (carIdx + 1);
	}

	public Achievements getAchievementData(string id)
	{
		List<Achievements> found = GameDatabase.Rows(Read, "SELECT id, value, achieved FROM achievements WHERE id = @p0", id);
		return found.Count > 0 ? found[0] : null;
	}

	/// <summary>
	/// A reported progress of 100 (percent) marks the achievement achieved; its goal value stays.
	/// </summary>
	public void setAchievementAchieved(string id, int value)
	{
		GameDatabase.Execute("UPDATE achievements SET achieved = 1 WHERE id = @p0 AND @p1 >= 100", id, value);
	}

	public List<Achievements> getAchievementsList(string kind)
	{
		return GameDatabase.Rows(Read, "SELECT id, value, achieved FROM achievements WHERE kind = @p0 ORDER BY value", kind);
	}

	static Achievements Read(Microsoft.Data.Sqlite.SqliteDataReader r)
	{
		return new Achievements { achievementid = r.GetString(0), value = r.GetInt32(1), achieved = r.GetInt32(2) == 1 };
	}
}
