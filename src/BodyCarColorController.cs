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
			PaintBody(body.GetComponent<Renderer>(), carIdx);
		}
	}

	/// <summary>
	/// Cars 2 and 5 store a colour name, which tints the body as CarColorChanger does ("_MainColor"
	/// for car 2, "_Color" for car 5); the other cars store a texture.
	/// </summary>
	public static void PaintBody (Renderer body, int carIdx) {
		if (HasColorNamePaint(carIdx)) {
			body.material.SetColor(carIdx == 2 ? "_MainColor" : "_Color", NamedColor(StoredColor(carIdx)));
		} else {
			body.material.SetTexture("_MainTex", StoredPaint(carIdx));
		}
	}

	public static bool HasColorNamePaint (int carIdx) {
		return carIdx == 2 || carIdx == 5;
	}

	/// <summary>The texture of the stored paint, for the cars that store one.</summary>
	public static Texture2D StoredPaint (int carIdx) {
		return Resources.Load(StoredColor(carIdx)) as Texture2D;
	}

	static string StoredColor (int carIdx) {
		int colorNumber = int.Parse(DataManagerController.Instance.queryConfig.getConfigValue("car" + carIdx + "coloractivated"));
		return DataManagerController.Instance.queryCarColors.getColorsOfCar(carIdx)[colorNumber - 1].color;
	}

	/// <summary>The names CarColorChanger knows; any other stays black.</summary>
	static Color NamedColor (string color) {
		switch (color) {
			case "blue": return Color.blue;
			case "grey": return Color.grey;
			case "green": return Color.green;
			case "yellow": return Color.yellow;
			case "red": return Color.red;
			case "white": return Color.white;
			default: return Color.black;
		}
	}
}
