/*
 * Toggles app sound on or off, shows the matching sprite and tells GameManager of the change.
 */
using UnityEngine;
using System.Linq;

public class NavigationSpeaker : NavigationButton
{
	private SpriteRenderer spriteOn;
	private SpriteRenderer spriteOff;

	public bool soundEnabled { get; private set; }

	public override void Start ()
	{
		base.Start ();

		spriteOn = sprites.Where (s => s.name.ToLower().Contains ("_on")).FirstOrDefault ();
		spriteOff = sprites.Where (s => s.name.ToLower().Contains ("_off")).FirstOrDefault ();

		// Starts from the stored default volume, which Invalidate then writes back as 1 or 0, so a
		// stored 0.5 becomes 1.
		soundEnabled = SoundManager.instance.GetVolume (SoundType.DEFAULT, true) > 0;
		Invalidate ();
	}

	public override void OnPreClick ()
	{
		base.OnPreClick ();

		soundEnabled = !soundEnabled;
		// GameManager.SetSoundEnabled is called only on a click, not from Start.
		GameManager.instance.SetSoundEnabled (soundEnabled);

		Invalidate ();
	}

	private void Invalidate()
	{
		// Saves the on/off state as default volume 1 or 0 in both managers; MusicManager.Play
		// treats 0 as silence.
		SoundManager.instance.SetVolume (SoundType.DEFAULT, soundEnabled ? 1 : 0);
		MusicManager.instance.SetVolume (SoundType.DEFAULT, soundEnabled ? 1 : 0);

		spriteOn.enabled = soundEnabled;
		spriteOff.enabled = !soundEnabled;
	}

}
