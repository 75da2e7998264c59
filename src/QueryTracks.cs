using System;
using UnityEngine;

/// <summary>
/// Tracks "track1" to "track4"; the first is owned and active from the start.
/// </summary>
public class QueryTracks : MonoBehaviour {

	public string getActiveTrack()
	{
		return Convert.ToString(GameDatabase.Scalar("SELECT id FROM tracks WHERE active = 1") ?? "track1");
	}

	public void setActiveTrack(string trackId)
	{
		GameDatabase.Execute("UPDATE tracks SET active = CASE WHEN id = @p0 THEN 1 ELSE 0 END", trackId);
	}

	public int isPurchasedTrack(string trackId)
	{
		return Convert.ToInt32(GameDatabase.Scalar("SELECT purchased FROM tracks WHERE id = @p0", trackId) ?? 0);
	}

	public void purchaseTrack(string trackId)
	{
		GameDatabase.Execute("UPDATE tracks SET purchased = 1 WHERE id = @p0", trackId);
	}

	public void purchaseAllTracks()
	{
		GameDatabase.Execute("UPDATE tracks SET purchased = 1");
	}

	public int getMoneyToUnlockTrack(string trackId)
	{
		return Convert.ToInt32(GameDatabase.Scalar("SELECT money_to_unlock FROM tracks WHERE id = @p0", trackId) ?? 0);
	}
}
