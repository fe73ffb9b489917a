using UnityEngine;
using System.Linq;

/// <summary>
/// Shows the left and/or right page hint, then hides both once the animation calls
/// OnIndicateComplete.
/// </summary>
public class PageIndicator : MonoBehaviour
{
	Animator animator;

	SpriteRenderer spriteIndicatorLeft;
	SpriteRenderer spriteIndicatorRight;

	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();

		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer> ();
		// Children are matched by name containing "_left" or "_right"; both must exist or these
		// lines throw.
		spriteIndicatorLeft = sprites.Where (s => s.name.ToLower().Contains ("_left")).FirstOrDefault ();
		spriteIndicatorLeft.enabled = false;
		spriteIndicatorRight = sprites.Where (s => s.name.ToLower().Contains ("_right")).FirstOrDefault ();
		spriteIndicatorRight.enabled = false;
	}

	/// <summary>
	/// Indicate the specified showLeft and showRight.
	/// </summary>
	/// <param name="showLeft">If set to <c>true</c> show left.</param>
	/// <param name="showRight">If set to <c>true</c> show right.</param>
	public void Indicate(bool showLeft = true, bool showRight = true)
	{
		spriteIndicatorLeft.enabled = showLeft;
		spriteIndicatorRight.enabled = showRight;

		animator.SetTrigger ("click");
	}

	/// <summary>
	/// Hides both hints at the end of the animation.
	/// </summary>
	public void OnIndicateComplete()
	{
		spriteIndicatorLeft.enabled = false;
		spriteIndicatorRight.enabled = false;
	}
}
