/*
 * Drives the car-selection scene with TestGame commands (clicks, frames, mouse-downs, keys,
 * toggles) and checks objects found by path through Host.Find, labels through TestGame.Text and
 * stored values through TestGame.Config. Browsing wraps around the car list, and each shown car is
 * a "playerCarN(Clone)" child of the turntable. A car's stored colour key uses a zero-based index,
 * so playerCar2 reads car1coloractivated. Tests that change Scenes.DevelopmentMode put it back to
 * true in finally, because the other tests load scenes with that default.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarSelectionTests
{
	/// <summary>
	/// Exactly one child must sit on the turntable; a second one would mean the previous car was
	/// left behind while browsing.
	/// </summary>
	static string ShownCar()
	{
		var cars = Host.Find("/Turntable/CarPosition").transform.Cast<Transform>().ToList();
		Assert.Single(cars);
		return cars[0].name;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void BrowsingShowsExactlyTheChosenCarWithItsDataAndStoresItActive(bool developmentMode)
	{
		// Both modes run the same steps, and finally restores the default for the tests that
		// follow.
		Scenes.DevelopmentMode = developmentMode;
		try
		{
			TestGame.Load(Scenes.CarSelection);
			TestGame.Run("frames 2");
			Assert.Equal("playerCar1(Clone)", ShownCar());
			Assert.True(Host.Find("/GUI/ButtonSelect").activeSelf);

			// Previous from the first car wraps to the last one, playerCar16, whose stored active
			// index is 15.
			TestGame.Run("click /GUI/Previous", "frames 2");
			Assert.Equal("playerCar16(Clone)", ShownCar());
			Assert.Equal("Titan X", TestGame.Text("/GUI/Info/Model"));
			Assert.Equal("320 km/h", TestGame.Text("/GUI/Info/Speed"));
			// Titan X at 320 km/h fills the speed bar, so 320 is the bar's top; GT Wing at 230
			// gives 230 / 320 ≈ 0.719 below.
			Assert.Equal(1f, TestGame.Get<UIProgressBar>("/GUI/Info/SpeedBar").value, 3);
			Assert.Equal(8000 / 8000f, TestGame.Get<UIProgressBar>("/GUI/Info/PowerBar").value, 3);
			// A locked car shows Unlock in place of Select, and its Lights child is switched on.
			Assert.False(Host.Find("/GUI/ButtonSelect").activeSelf);
			Assert.True(Host.Find("/GUI/ButtonUnlock").activeSelf);
			Assert.Equal(15, DataManagerController.Instance.queryCars.getActiveCar());
			Assert.True(Host.Find("/Turntable/CarPosition/playerCar16(Clone)/Lights").activeSelf);

			// Two Nexts from car 16 wrap through car 1 to car 2.
			TestGame.Run("click /GUI/Next", "frames 2", "click /GUI/Next", "frames 2");
			Assert.Equal("playerCar2(Clone)", ShownCar());
			Assert.Equal("GT Wing", TestGame.Text("/GUI/Info/Model"));
			Assert.Equal(230f / 320, TestGame.Get<UIProgressBar>("/GUI/Info/SpeedBar").value, 3);
		}
		finally { Scenes.DevelopmentMode = true; }
	}

	[Fact]
	public void TheStoredPaintIsAppliedToTheBodyAndWheelsOfTheCarThatIsSet()
	{
		TestGame.Load(Scenes.CarSelection);
		// Colour 3 is stored before the click, and the car shown after Next is playerCar2, whose
		// index 1 selects this key; 3 gives the white texture on both body and wheels.
		TestGame.Config.updateConfigValue("car1coloractivated", "3");
		TestGame.Run("click /GUI/Next", "frames 1");
		var car = "/Turntable/CarPosition/playerCar2(Clone)/";
		Assert.Equal("Textures/Cars/car1_white", TestGame.Get<Renderer>(car + "Body").material.mainTexture.name);
		Assert.Equal("Textures/Cars/car1_white", TestGame.Get<Renderer>(car + "Wheel3").material.mainTexture.name);
	}

	[Fact]
	public void GoRaceLoadsTheTrackSceneOnlyForAnUnlockedCar()
	{
		TestGame.Load(Scenes.CarSelection);
		TestGame.Run("click /GUI/Next", "frames 1");
		// GoToTrackScene is called on the locked car 2, so after a frame the scene is still car
		// selection.
		Host.Find("/CodeSelectionCars").GetComponent<CarSceneController>().GoToTrackScene();
		Engine.Frame();
		Assert.Equal(Scenes.CarSelection, Application.loadedLevelName);

		// Previous goes back to the unlocked car 1, and its Select button loads track selection.
		TestGame.Run("click /GUI/Previous", "click /GUI/ButtonSelect", "frames 1");
		Assert.Equal(Scenes.TrackSelection, Application.loadedLevelName);
	}

	[Fact]
	public void PaintingStepsTheShowcasedCarsColourAndWrapsBackToTheFirst()
	{
		TestGame.Load(Scenes.CarSelection);
		var body = "/Models/Cars/baseCar0/body";
		// The first click steps the colour from 1 to 2 (blue), and two more wrap through 3 back to
		// 1; the single log check shows an ad is shown on the first paint only.
		TestGame.Run("mousedown " + body);
		Assert.Equal("2", TestGame.Config.getConfigValue("car0coloractivated"));
		Assert.Equal("Textures/Cars/car0_blue", TestGame.Get<Renderer>(body).material.mainTexture.name);
		Assert.Single(TestGame.Log, l => l.StartsWith("Heyzap: showing"));
		TestGame.Run("mousedown " + body, "mousedown " + body);
		Assert.Equal("1", TestGame.Config.getConfigValue("car0coloractivated"));
		Assert.Single(TestGame.Log, l => l.StartsWith("Heyzap: showing"));

		// Start applies the stored paint again in the next run.
		TestGame.Run("mousedown " + body);
		// One more click stores 2 again; Reload keeps the stored config, so the scene's start code
		// applies blue again.
		TestGame.Reload(Scenes.CarSelection);
		TestGame.Run("frames 1");
		Assert.Equal("Textures/Cars/car0_blue", TestGame.Get<Renderer>(body).material.mainTexture.name);
	}

	[Fact]
	public void PaintingCarTwoTintsItsPartsByColourName()
	{
		TestGame.Load(Scenes.CarSelection);
		// The active car is set before the reload so that the scene starts with car 2, whose parts
		// are tinted through _MainColor instead of a texture.
		DataManagerController.Instance.queryCars.setActiveCar(2);
		TestGame.Reload(Scenes.CarSelection);
		TestGame.Run("frames 2", "mousedown /Models/Cars/baseCar2/body");
		Assert.Equal(Color.blue.ToString(), TestGame.Get<Renderer>("/Models/Cars/baseCar2/Wing/RVSport1Wing_LOD1(Clone)").material.colors["_MainColor"].ToString());
	}

	[Fact]
	public void AfterBrowsingAClickPaintsTheShownCar()
	{
		TestGame.Load(Scenes.CarSelection);
		// After Next the click lands on baseCar1, so its key steps to 2.
		TestGame.Run("click /GUI/Next", "mousedown /Models/Cars/baseCar1/body");
		Assert.Equal("2", TestGame.Config.getConfigValue("car1coloractivated"));
		Assert.Equal("Textures/Cars/car1_blue", TestGame.Get<Renderer>("/Models/Cars/baseCar1/body").material.mainTexture.name);
	}

	[Fact]
	public void ACarUnlocksOnceThePointsReachItsUnlockScore()
	{
		TestGame.Load(Scenes.CarSelection);
		// 250,000 is car 2's unlock score (as the locked-car notice test shows): two Nexts reach a
		// car still locked, one Previous returns to car 2, which opens since points equal to the
		// score suffice.
		TestGame.Run("pref TOTAL_POINTS_GAME 250000", "click /GUI/Next", "click /GUI/Next");
		Assert.True(Host.Find("/GUI/ButtonUnlock").activeSelf);
		Assert.False(Host.Find("/GUI/ButtonSelect").activeSelf);

		TestGame.Run("click /GUI/Previous");
		Assert.False(Host.Find("/GUI/ButtonUnlock").activeSelf);
		TestGame.Run("click /GUI/ButtonSelect", "frames 1");
		Assert.Equal(Scenes.TrackSelection, Application.loadedLevelName);
	}

	[Fact]
	public void EachSoundClickFlipsTheStoredStatusTheTextureAndTheVolume()
	{
		TestGame.Load(Scenes.CarSelection);
		// The first click stores "1", shows the off texture and mutes the listener; the second
		// click reverses all three.
		TestGame.Run("frames 1", "click /GUI/SoundButton");
		Assert.Equal("1", TestGame.Config.getConfigValue("muteSoundFX"));
		Assert.Equal("GUI/soundOff", TestGame.Get<UITexture>("/GUI/SoundButton").mainTexture.name);
		Assert.Equal(0f, AudioListener.volume);
		TestGame.Run("click /GUI/SoundButton");
		Assert.Equal("0", TestGame.Config.getConfigValue("muteSoundFX"));
		Assert.Equal("GUI/soundOn", TestGame.Get<UITexture>("/GUI/SoundButton").mainTexture.name);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void ThePractiseModeToggleIsStoredAndShownInTheNextRun()
	{
		TestGame.Load(Scenes.CarSelection);
		// The toggle is stored as "1" or "0", and the reload shows the stored value.
		TestGame.Run("frames 1", "toggle /GUI/PractiseMode on");
		Assert.Equal("1", TestGame.Config.getConfigValue("practiseMode"));
		TestGame.Reload(Scenes.CarSelection);
		TestGame.Run("frames 1");
		Assert.True(TestGame.Get<UIToggle>("/GUI/PractiseMode").value);
		TestGame.Run("toggle /GUI/PractiseMode off");
		Assert.Equal("0", TestGame.Config.getConfigValue("practiseMode"));
	}

	[Fact]
	public void EscapeOpensTheExitPopup()
	{
		TestGame.Load(Scenes.CarSelection);
		Assert.False(Host.Find("/GUI/ExitPopup/Popup").activeSelf);
		// Before the key the popup is hidden, so only the escape key opens it.
		TestGame.Run("key escape");
		Assert.True(Host.Find("/GUI/ExitPopup/Popup").activeSelf);
	}
}
