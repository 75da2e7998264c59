using UnityEngine;

/// <summary>
/// The game's volume follows the stored "muteSoundFX": 0 when muted, 1 otherwise.
/// </summary>
public static class SettingsController {

	public static float getVolume () {
		return DataManagerController.Instance.queryConfig.getConfigValue("muteSoundFX") == "1" ? 0f : 1f;
	}

	public static void setVolume (float volume) {
		AudioListener.volume = volume;
	}
}
