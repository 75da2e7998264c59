using System.Collections.Generic;

/// <summary>
/// The game's missions: mission 1 is a race for position, mission 2 a race against the clock.
/// </summary>
public class Missions {

	private static Missions _instance;

	private readonly List<Mission> missions = new List<Mission> {
		new Mission { id = 1, type = Mission.Type.Race },
		new Mission { id = 2, type = Mission.Type.Chrono }
	};

	public static Missions Instance {
		get {
			if (_instance == null) {
				_instance = new Missions();
			}
			return _instance;
		}
	}

	public Mission getMission(int id)
	{
		return missions.Find(m => m.id == id);
	}
}
