/// <summary>
/// Show-room data of one car, as the car selection labels and bars show it.
/// </summary>
public class CarsTags {
	public string brand;
	public string model;
	public int topspeed;
	public int power;
	public int rpm;
	public int tires;
	public RCCCarControllerV2.WheelType traction;
}
