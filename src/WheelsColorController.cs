using UnityEngine;

/// <summary>
/// Applies a car's stored paint to the renderers tagged WheelMeshRender.
/// </summary>
public class WheelsColorController : MonoBehaviour {

	private static WheelsColorController _instance;
	public static WheelsColorController Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}

	/// <summary>A colour-name paint tints only the body, as in CarColorChanger.</summary>
	public void GetCarColorStored (int carIdx) {
		if (BodyCarColorController.HasColorNamePaint(carIdx)) {
			return;
		}
		Texture2D paint = BodyCarColorController.StoredPaint(carIdx);
		foreach (GameObject wheel in GameObject.FindGameObjectsWithTag("WheelMeshRender")) {
			wheel.GetComponent<Renderer>().material.SetTexture("_MainTex", paint);
		}
	}
}
