using UnityEngine;

/// <summary>
/// Paints the race car's body with the paint chosen in the show room.
/// </summary>
public class SetCarColorInRace : MonoBehaviour {

	public void setCarColorsAndTextures (int carIdx, int trackId) {
		GameObject body = GameController.Instance.CarPlayer.transform.FindChild("body").gameObject;
		BodyCarColorController.PaintBody(body.GetComponent<Renderer>(), carIdx);
		Debug.Log("Car " + carIdx + " painted for track " + trackId);
	}
}
