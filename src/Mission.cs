/// <summary>
/// A mission: Race counts laps and positions, Chrono races against the clock.
/// </summary>
public class Mission {
	public enum Type { Chrono, Race }

	public int id;
	public Type type;
}
