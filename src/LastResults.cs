/// <summary>
/// One stored race result: time played in seconds as text, distance in metres.
/// </summary>
public class LastResults {
	public string time_played;
	public int collisions;
	public int laps;
	public float distance;
}
