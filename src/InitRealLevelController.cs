using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the race level's assets (Resources in DevelopmentMode, otherwise the asset bundle) and
/// raises OnStartRealLevel once they are ready.
/// </summary>
public class InitRealLevelController : MonoBehaviour {

	public delegate void StartRealLevel();
	public static event StartRealLevel OnStartRealLevel;

	public bool DevelopmentMode;
	public AssetBundle bundle;

	private static InitRealLevelController _instance;
	public static InitRealLevelController Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}

	IEnumerator Start () {
		if (!DevelopmentMode) {
			while (!Caching.ready)
				yield return null;
			WWW www = WWW.LoadFromCacheOrDownload(GeneralFunctions.GetAssetBundlePackageURL(), 100);
			yield return www;
			if (www.error != null) {
				Debug.LogError("Bundle not loaded: " + www.error);
				yield break;
			}
			bundle = www.assetBundle;
		}
		yield return null;
		Debug.Log("Level ready");
		if (OnStartRealLevel != null) {
			OnStartRealLevel();
		}
	}
}
