using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Paint cycling for one car model; the car index comes from the nearest ancestor named "baseCarN",
/// and the chosen colour is saved under "carNcoloractivated".
/// </summary>
public class CarColorChanger : MonoBehaviour {
	
	private List<Carcolors> colorsOfCurrentCar;
	public QueryCarcolors scriptQueryCarColors;
	public CarSceneController scriptViewer;
	public int currentColor;
	private bool wasClicked;
	RaycastHit hit;
	private float distance;
	private string colorActivatedKey;
	private bool showOnce;
	private GameObject CarSelected;
	
	public GameObject GameDataManager;



	// Use this for initialization
	void Start () {
		changeCarColor(false);
		showOnce = true;
	}

	/// <summary>
	/// With false it only reapplies the saved colour (used on Start); with true it advances to the
	/// next colour, but only for the car whose RotationCircular is enabled.
	/// </summary>
	void changeCarColor (bool changeToNextColor) {

		//Detectar por el objeto hijo que carro le tengo que cambiar el color
		int selectedCarIdx = 0;
		if(changeToNextColor) {
			selectedCarIdx = scriptViewer.SelectedCarIdx;
		}
		else {
			string name = transform.parent.name;
			Transform currentParent = transform.parent;
			// Walks up the hierarchy until a name contains "baseCar"; if no ancestor does,
			// currentParent becomes null and this throws.
			while(!name.Contains("baseCar")) {
				currentParent = currentParent.parent;
				name = currentParent.name;
			}

			// Example: "baseCar3" gives index 3; any other text left after removing "baseCar"
			// makes int.Parse throw.
			selectedCarIdx = int.Parse(name.Replace("baseCar", string.Empty));
		}

		//Obtener el valor actual del color del carro 
		this.colorActivatedKey = "car" + selectedCarIdx + "coloractivated";

		// The saved colour is 1-based: it is used below as colorsOfCurrentCar[currentColor - 1].
		this.currentColor = int.Parse(GameDataManager.GetComponent<QueryConfig>().getConfigValue(this.colorActivatedKey));

		//Verificar si el carro esta seleccionado, para cambiarle el color
		this.CarSelected = GameObject.Find("/Models/Cars/baseCar" + selectedCarIdx);
		bool carIsInActiveMode = this.CarSelected.GetComponent<RotationCircular>().enabled;
		
		// Clicks on a car that is not the active, rotating one are ignored, so only the showcased
		// car changes colour.
		if(carIsInActiveMode == false && changeToNextColor) return;

		//Obtengo los colores de ese carro
		this.colorsOfCurrentCar = this.scriptQueryCarColors.getColorsOfCar(selectedCarIdx);

		if(changeToNextColor) {

			//Si el color del carro es mayor al rango de los colores del carro le asigno 1, para poder iterar en el siguiente
			if((this.currentColor + 1) > this.colorsOfCurrentCar.Count) {
				currentColor = 1;
			}
			else {
				currentColor = currentColor + 1;
			}
		}

		//Actualizar el color del carro
		GameDataManager.GetComponent<QueryConfig>().updateConfigValue(this.colorActivatedKey, this.currentColor.ToString());

		// Cars 2 and 5 are tinted by colour name instead of loading a texture, so their colour
		// entries must be one of the names handled in changeCarColorWithoutTexture.
		if(selectedCarIdx == 2 || selectedCarIdx == 5) {
			changeCarColorWithoutTexture(this.colorsOfCurrentCar[this.currentColor - 1].color, selectedCarIdx);	
		}
		else {
			//Obtener la textura del color
			Texture2D currentColorTexture = Resources.Load(this.colorsOfCurrentCar[this.currentColor - 1].color) as Texture2D;

			//Cargar la textura del carro
			this.GetComponent<Renderer>().material.SetTexture("_MainTex", currentColorTexture);

			// Car 1's wing is a separate renderer and must get the same texture to match the body.
			if(selectedCarIdx == 1) {
				this.CarSelected.transform.Find("Wing Street").GetComponent<Renderer>().material.SetTexture("_MainTex", currentColorTexture);
			}
		}

	}

	//Cambiar color a los modelos que no son con textura
	private void changeCarColorWithoutTexture(string color, int selectedCarIdx) {
		// Any name not listed stays black.
		Color currentColorToChange = Color.black;
		if(color == "black") { currentColorToChange = Color.black; }
		if(color == "blue") { currentColorToChange = Color.blue; }
		if(color == "grey") { currentColorToChange = Color.grey; }
		if(color == "green") { currentColorToChange = Color.green; }
		if(color == "yellow") { currentColorToChange = Color.yellow; }
		if(color == "red") { currentColorToChange = Color.red; }
		if(color == "white") { currentColorToChange = Color.white; }

		if(selectedCarIdx == 2) {
			// Both LOD levels of body and wing are tinted so the colour holds at every camera
			// distance; these paths must match the scene hierarchy exactly.
			GameObject.Find("/Models/Cars/baseCar2/body/RVSport1Car_LOD0(Clone)").GetComponent<Renderer>().material.SetColor("_MainColor", currentColorToChange);
			GameObject.Find("/Models/Cars/baseCar2/body/RVSport1Car_LOD1(Clone)").GetComponent<Renderer>().material.SetColor("_MainColor", currentColorToChange);
			GameObject.Find("/Models/Cars/baseCar2/Wing/RVSport1Wing_LOD0(Clone)").GetComponent<Renderer>().material.SetColor("_MainColor", currentColorToChange);
			GameObject.Find("/Models/Cars/baseCar2/Wing/RVSport1Wing_LOD1(Clone)").GetComponent<Renderer>().material.SetColor("_MainColor", currentColorToChange);
		}

		if(selectedCarIdx == 5) {
			// Car 5 uses the "_Color" property and only this object's renderer, unlike car 2's
			// "_MainColor".
			gameObject.GetComponent<Renderer>().material.SetColor("_Color", currentColorToChange);
		}
	}

	public void OnMouseDown() {
		this.wasClicked = true;
		
		Activate();

		// The first click shows an interstitial ad once; the flag lives on the viewer, so it is
		// shared by all cars.
		if (this.scriptViewer.FirstTimeVideo == true) {
			InitHeyZap.AdRequest(InitHeyZap.AdsType.Interstitial, "FD_INTERSTITIAL_GAME", false);
			this.scriptViewer.FirstTimeVideo = false;
		}
		//Esconder Avertise del color, si es que este se ha activado con el mouse hover
		this.scriptViewer.AdvertiseChangeColor.SetActive(false);
	}

	void OnMouseEnter() {
		// A hover right after a click advances the colour again and clears wasClicked via
		// Activate.
		if(this.wasClicked) {
			Activate();
			this.scriptViewer.AdvertiseChangeColor.SetActive(false);
		}
		else
		{
			// The change-colour hint is shown at most once per instance, only on hovers before any
			// click.
			if(this.showOnce) {
				this.scriptViewer.AdvertiseChangeColor.SetActive(true);
				this.showOnce = false;
			}
		}
	}

	void OnMouseExit() {
		Deactivate();
	}

	public void Activate() {
		changeCarColor(true);
		this.wasClicked = false;
	}

	private void Deactivate() {

	}
}
