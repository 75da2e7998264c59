using System;

public static class GeneralFunctions {

	/// <summary>
	/// The asset bundle with the game's cars; a setting (GAME_BUNDLE_URL).
	/// </summary>
	public static string GetAssetBundlePackageURL () {
		return Environment.GetEnvironmentVariable("GAME_BUNDLE_URL") ?? "http://cdn.publisher.example/bundles/android/gamebase.unity3d";
	}

	/// <summary>
	/// Whether touching the terrain counts on the current track: not on tracks 2 and 4, where the
	/// roads are part of the terrain.
	/// </summary>
	public static bool GetEvalTerrainBasedOnTrack () {
		return GameController.trackId != 2 && GameController.trackId != 4;
	}
}
