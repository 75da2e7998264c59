/// <summary>
/// A stored achievement: its platform id, its goal value and whether it was reported.
/// </summary>
public class Achievements {
	public string achievementid;
	public int value;
	public bool achieved;
}
