/// <summary>
/// The race scene's WheelsColorController: the same stored paint, on the race car.
/// </summary>
public class WheelsColorControllerInRace : WheelsColorController {

	private static WheelsColorControllerInRace _instance;
	public static new WheelsColorControllerInRace Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}
}
