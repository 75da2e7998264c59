using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Race results; getResults lists the last stored one first.
/// </summary>
public class QueryResults : MonoBehaviour {

	public void updateCurrentResults(int circuitId, string time_played, int collisions, int laps, string ranking, int lastWayPoint, float distance)
	{
		GameDatabase.Execute("INSERT INTO results (circuit, time_played, collisions, laps, ranking, last_waypoint, distance) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
			circuitId, time_played, collisions, laps, ranking, lastWayPoint, distance);
	}

	public List<LastResults> getResults()
	{
		return GameDatabase.Rows(r => new LastResults {
			circuit = r.GetInt32(0), time_played = r.GetString(1), collisions = r.GetInt32(2), laps = r.GetInt32(3),
			ranking = r.GetString(4), lastWayPoint = r.GetInt32(5), distance = r.GetFloat(6)
		}, "SELECT circuit, time_played, collisions, laps, ranking, last_waypoint, distance FROM results ORDER BY id DESC");
	}
}
