/*
 * Shows the on or off sprite of a left or right arrow, depending on whether GameManager reports a
 * previous or next scene.
 */
using UnityEngine;
using System.Linq;

public class NavigationArrow : NavigationButton
{
	public enum Direction { LEFT, RIGHT }

	public Direction direction;

	private SpriteRenderer spriteOn;
	private SpriteRenderer spriteOff;

	public bool navigationEnabled { get; private set; }

	public override void Start ()
	{
		base.Start ();

		// Child sprites are matched by "_on" and "_off" in their lowercased names, and both must
		// exist for Invalidate.
		spriteOn = sprites.Where (s => s.name.ToLower().Contains ("_on")).FirstOrDefault ();
		spriteOff = sprites.Where (s => s.name.ToLower().Contains ("_off")).FirstOrDefault ();

		Invalidate ();
	}

	private void Invalidate()
	{
		// LEFT checks hasPreviousScene and RIGHT checks hasNextScene; this is evaluated only from
		// Start.
		navigationEnabled = direction == Direction.LEFT ? GameManager.instance.hasPreviousScene : GameManager.instance.hasNextScene;

		spriteOn.enabled = navigationEnabled;
		spriteOff.enabled = !navigationEnabled;
	}
}
