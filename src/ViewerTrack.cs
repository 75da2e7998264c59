using UnityEngine;

/// <summary>
/// The track viewer of the track selection: which track is selected, and whether it may be raced.
/// </summary>
public class ViewerTrack : MonoBehaviour {

	public int SelectedTrackIdx = 1;
	public int SelectedTrackActive = 1;
	public GameObject ButtonSelectTrack;
	public GameObject ButtonUnlockTrack;

	/// <summary>
	/// True, with the track made active, when it is bought or the player's points reach its unlock
	/// score; false when it stays locked.
	/// </summary>
	public bool SetTrackInfo (int tagID) {
		QueryTracks queryTracks = DataManagerController.Instance.queryTracks;
		string trackId = "track" + tagID;
		SelectedTrackIdx = tagID;
		bool unlocked = queryTracks.isPurchasedTrack(trackId) == 1 || PlayerData.Instance.points >= queryTracks.getMoneyToUnlockTrack(trackId);
		SelectedTrackActive = unlocked ? 1 : 0;
		ButtonSelectTrack.SetActive(unlocked);
		ButtonUnlockTrack.SetActive(!unlocked);
		if (unlocked) {
			queryTracks.setActiveTrack(trackId);
		}
		return unlocked;
	}
}
