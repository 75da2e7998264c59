using UnityEngine;

/// <summary>
/// Added to each show-room car; tells the car selection when that car is gone.
/// </summary>
public class OnDestroyCarController : MonoBehaviour {

	public delegate void CarDestroyed();
	public static event CarDestroyed OnCarDestroyed;

	void OnDestroy () {
		if (OnCarDestroyed != null) {
			OnCarDestroyed();
		}
	}
}
