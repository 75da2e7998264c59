/// <summary>
/// A cell of the position ranking; AICarId 99 marks an empty cell.
/// </summary>
public class TakeOverCarPositionId {
	public int AICarId = 99;
	public int CurrentPosition;
	public int CurrentyWaypoint;
}
