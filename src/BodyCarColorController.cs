using UnityEngine;

/// <summary>
/// Applies a car's stored paint ("carNcoloractivated") to the renderer tagged BodyMeshRender.
/// </summary>
public class BodyCarColorController : MonoBehaviour {

	private static BodyCarColorController _instance;
	public static BodyCarColorController Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}

	public void GetCarColorStored (int carIdx) {
		GameObject body = GameObject.FindGameObjectWithTag("BodyMeshRender");
		if (body != null) {
			body.GetComponent<Renderer>().material.SetTexture("_MainTex", StoredPaint(carIdx));
		}
	}

	/// <summary>
	/// The texture of the stored paint; a colour-name paint gives its blank placeholder.
	/// </summary>
	public static Texture2D StoredPaint (int carIdx) {
		int colorNumber = int.Parse(DataManagerController.Instance.queryConfig.getConfigValue("car" + carIdx + "coloractivated"));
		string color = DataManagerController.Instance.queryCarColors.getColorsOfCar(carIdx)[colorNumber - 1].color;
		return Resources.Load(color) as Texture2D;
	}
}
