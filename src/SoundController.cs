using UnityEngine;

public class SoundController : MonoBehaviour {

	public AudioSource backgroundMusic;
}
