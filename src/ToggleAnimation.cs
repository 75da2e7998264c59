using UnityEngine;

/// <summary>
/// Plays this object's animation on the first "t" press only, since nothing here resets
/// changingAnimation.
/// </summary>
public class ToggleAnimation : MonoBehaviour 
{
	private bool changingAnimation;
	private int currentAnimation;
	private Animation scriptAnimation;

	// Use this for initialization
	void Start () 
	{
		scriptAnimation = transform.animation;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown("t") && this.changingAnimation == false)
		{
			this.changingAnimation = true;
			NavigateAnimations();
		}
	}

	private void NavigateAnimations()
	{
		this.animation.Play();
	}
}
