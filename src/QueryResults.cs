/*
 * Stores one row per race in the results table, with the values bound positionally to @p0 through
 * @p6, and reads time, collisions, laps and distance back.
 */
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
		// Columns are read by position, so the getters must follow the SELECT order: 0
		// time_played, 1 collisions, 2 laps, 3 distance.
		return GameDatabase.Rows(r => new LastResults {
			time_played = r.GetString(0), collisions = r.GetInt32(1), laps = r.GetInt32(2), distance = r.GetFloat(3)
		}, "SELECT time_played, collisions, laps, distance FROM results ORDER BY id DESC");
	}
}
