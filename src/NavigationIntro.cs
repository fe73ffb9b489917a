/*
 * Toggles the intro sound in MusicManager and shows a play or stop sprite. While the sound plays,
 * it polls every 0.5 s so the sprite returns to play when the sound ends.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class NavigationIntro : NavigationButton
{
	public const string SOUND_INTRO = "Intro";

	private SpriteRenderer spritePlay;
	private SpriteRenderer spriteStop;

	public bool isPlaying { get; private set; }

	public override void Start ()
	{
		base.Start ();

		spritePlay = sprites.Where (s => s.name.ToLower().Contains ("_play")).FirstOrDefault ();
		spriteStop = sprites.Where (s => s.name.ToLower().Contains ("_stop")).FirstOrDefault ();

		// Reading instance finds or creates the MusicManager before the intro is first played
		// through it.
		MusicManager.instance.Init ();
		StartCoroutine (Run ());
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
		// Stop the coroutine cycle
		StopAllCoroutines ();
	}

	private void OnDisable()
	{
		// instance is null after the manager is destroyed, so this check avoids using it then.
		if (MusicManager.instance != null && isPlaying)
		{
			MusicManager.instance.Stop (SOUND_INTRO);
		}
	}

	public override void OnPreClick ()
	{
		base.OnPreClick ();

		isPlaying = !isPlaying;

		if (isPlaying)
		{
			MusicManager.instance.Play (SOUND_INTRO);
			StartCoroutine (Run ());
		}
		else 
		{
			MusicManager.instance.Stop (SOUND_INTRO);
		}

		Invalidate ();
	}

	private void Invalidate()
	{
		spritePlay.enabled = !isPlaying;
		spriteStop.enabled = isPlaying;
	}

	private IEnumerator Run()
	{
		yield return new WaitForSeconds (0.5f);
		// The routine reschedules itself while the sound plays, and the chain ends once it stops.
		isPlaying = MusicManager.instance.IsPlaying (SOUND_INTRO);
		Invalidate ();

		if (isPlaying)
		{
			StartCoroutine (Run ());
		}
	}
}
