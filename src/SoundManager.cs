/*
 * Plays named sound items through one AudioSource per item, like MusicManager, but as a Singleton
 * subclass, with no volume check in Play and no scaling of the background volume. Start loads the
 * volumes from the same PlayerPrefs keys that MusicManager uses and initialises every item.
 * SetSoundEnabled mutes or unmutes all items and then raises OnSoundEnabled.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager>
{
	/// <summary>
	/// These keys match MusicManager's, so a SetVolume here changes what MusicManager reads with
	/// forcePlayerPrefs, and the reverse.
	/// </summary>
	static string PREF_VOLUME_DEFAULT = "pref.volume.default";
	static string PREF_VOLUME_VOICE = "pref.volume.voice";
	static string PREF_VOLUME_BACKGROUND = "pref.volume.background";

	public List<SoundItem> sounds = new List<SoundItem>();

	private static float volumeDefault { get; set; }
	private static float volumeVoice { get; set; }
	private static float volumeBackground { get; set; }

	/// <summary>
	/// This empty override does not call base.Awake, unlike ScreenManager.
	/// </summary>
	public override void Awake ()
	{
	}

	void Start ()
	{
		volumeDefault = GetVolume(SoundType.DEFAULT, true);
		volumeVoice = GetVolume(SoundType.VOICE, true);
		volumeBackground = GetVolume(SoundType.BACKGROUND, true);

		// Add AudioSource to all sound in sounds array
		sounds.ForEach (s => {
			Init(s);
		});
	}

	public override void OnDestroy()
	{
		// Do nothing here
	}

	private void Init(SoundItem sound)
	{
		sound.audioSource = gameObject.AddComponent<AudioSource>();
		
		if (sound.isMultiLanguage)
		{
			// Needs an audioLanguages entry for each clip index, and with no matching language the
			// clip stays unset. A single-language item needs at least one clip.
			for (int i = 0; i < sound.audioClips.Count; i++)
			{
				if (sound.audioLanguages[i] == LanguageManager.instance.GetLanguage())
				{
					sound.audioSource.clip = sound.audioClips[i];
					break;
				}
			}
		}
		else {
			sound.audioSource.clip = sound.audioClips[0];
		}
		sound.audioSource.loop = sound.loop;
		sound.audioSource.playOnAwake = sound.playOnAwake;

		sound.audioSource.mute = !GameManager.instance.soundEnabled;

		if (sound.playOnAwake) {
			sound.audioSource.Play ();
		}
	}

	/// <summary>
	/// Adds a sound item.
	/// </summary>
	/// <param name="sound">Sound.</param>
	public void Add(SoundItem sound)
	{
		sounds.Add (sound);
		Init(sounds[sounds.Count - 1]);
	}

	public void SetVolume(SoundType soundType, float value)
	{
		switch(soundType)
		{
		case SoundType.DEFAULT:
			PlayerPrefs.SetFloat(PREF_VOLUME_DEFAULT, value);
			volumeDefault = value;
			break;
		case SoundType.VOICE:
			PlayerPrefs.SetFloat(PREF_VOLUME_VOICE, value);
			volumeVoice = value;
			break;
		case SoundType.BACKGROUND:
			PlayerPrefs.SetFloat(PREF_VOLUME_BACKGROUND, value);
			volumeBackground = value;
			break;
		}
	}

	/// <summary>
	/// With forcePlayerPrefs, reads the stored value, defaulting to 1; otherwise uses the fields
	/// cached by Start or SetVolume. Unknown types return 1.
	/// </summary>
	public float GetVolume(SoundType soundType, bool forcePlayerPrefs = false)
	{
		switch(soundType)
		{
		case SoundType.DEFAULT:
			return forcePlayerPrefs ? PlayerPrefs.GetFloat(PREF_VOLUME_DEFAULT, 1) : volumeDefault;
		case SoundType.VOICE:
			return forcePlayerPrefs ? PlayerPrefs.GetFloat(PREF_VOLUME_VOICE, 1) : volumeVoice;
		case SoundType.BACKGROUND:
			return forcePlayerPrefs ? PlayerPrefs.GetFloat(PREF_VOLUME_BACKGROUND, 1) : volumeBackground;
		}

		return 1;
	}

	public void SetSoundEnabled(bool enabled)
	{
		// Runs over every item, so each must already have its AudioSource from Init.
		sounds.ForEach(s => {
			s.audioSource.mute = !enabled;
		});

		if (OnSoundEnabled != null)
		{
			OnSoundEnabled(enabled);
		}
	}

	/// <summary>
	/// Play the specified name.
	/// </summary>
	/// <param name="name">Name.</param>
	public void Play(string name)
	{
		SoundItem sound = sounds.Where (s => s.name == name).
			FirstOrDefault ();

		if (sound == null)
		{
			Debug.LogWarning ("Can't find sound: \"" + name + "\"");
			return;
		}

		if (sound.atomic) {
			// An atomic item is started on its own source, which restarts it if it is already
			// playing. Other items play as overlapping one-shots.
			sound.audioSource.Play ();
		} else {
			sound.audioSource.PlayOneShot (sound.audioSource.clip);
		}
	}

	/// <summary>
	/// Stop sound with the specified name.
	/// </summary>
	/// <param name="name">Name.</param>
	public void Stop(string name)
	{
		SoundItem sound = sounds.Where (s => s.name == name).
			FirstOrDefault ();

		if (sound != null && sound.audioSource.isPlaying)
		{
			sound.audioSource.Stop ();
		}
	}

	public void StopAll()
	{
		foreach (SoundItem sound in sounds)
		{
			if (sound != null && sound.audioSource != null)
			{
				sound.audioSource.Stop();
			}
		}
	}

	public bool IsPlaying(string name)
	{
		foreach (SoundItem sound in sounds)
		{
			if (sound.name.Equals(name))
			{
				// The first item with the name decides the result, and no match returns false.
				return sound.audioSource.isPlaying;
			}
		}

		return false;
	}

	#region Delegates

	public delegate void SoundEnabledListener(bool enabled);
	public event SoundEnabledListener OnSoundEnabled;

	#endregion
}
