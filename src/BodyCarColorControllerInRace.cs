/// <summary>
/// The race scene's BodyCarColorController: the same stored paint, on the race car.
/// </summary>
public class BodyCarColorControllerInRace : BodyCarColorController {

	private static BodyCarColorControllerInRace _instance;
	public static new BodyCarColorControllerInRace Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}
}
