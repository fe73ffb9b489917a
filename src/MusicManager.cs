/*
 * Plays named sound items on a persistent object, one AudioSource per item, reached through a
 * static instance that is found in the scene or created from a prefab. Start loads the volumes
 * from PlayerPrefs into static fields and initialises every configured item, and Add does the same
 * for items added later. Play skips any item whose type's cached volume is zero or below.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Manages sound in the app.
/// </summary>

public class MusicManager : MonoBehaviour
{
	public List<SoundItem> sounds = new List<SoundItem>();

	static private MusicManager _instance;
	static private readonly object _lock = new object();
	static private bool isDestroyed = false;

	static string PREF_VOLUME_DEFAULT = "pref.volume.default";
	static string PREF_VOLUME_VOICE = "pref.volume.voice";
	static string PREF_VOLUME_BACKGROUND = "pref.volume.background";

	private static float volumeDefault { get; set; }
	private static float volumeVoice { get; set; }
	private static float volumeBackground { get; set; }

	/// <summary>
	/// Returns null once OnDestroy has run. Otherwise it reuses the cached object, then one found
	/// in the scene, and only then instantiates the prefab from the Resources path
	/// "Prefabs/MusicManager".
	/// </summary>
	static public MusicManager instance
	{
		get
		{
			if (isDestroyed)
			{
				return null;
			}

			lock (_lock)
			{
				if (_instance == null)
				{
					// Search for existing instance.
					_instance = (MusicManager)FindObjectOfType (typeof(MusicManager));

					// Create new instance if one doesn't already exist.
					if (_instance == null)
					{
						GameObject singleton = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/" + typeof(MusicManager)));
						// Set the singleton name.
						singleton.name = typeof(MusicManager).ToString();
						_instance = singleton.GetComponent<MusicManager>();
					}
				}

				return _instance;
			}
		}
	}

	private void Awake ()
	{
		// Cleared so that a manager created after an earlier one was destroyed can be reached
		// through instance again.
		isDestroyed = false;

		// Make this object a persistent
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		volumeDefault = GetVolume(SoundType.DEFAULT, true);
		volumeVoice = GetVolume(SoundType.VOICE, true);
		// Read directly from PlayerPrefs rather than through GetVolume, which returns it
		// multiplied by 0.4, so the field keeps the stored, unscaled value.
		volumeBackground = PlayerPrefs.GetFloat(PREF_VOLUME_BACKGROUND, 1);

		// Add AudioSource to all sound in sounds array
		sounds.ForEach (s => {
			Init(s);
		});
	}

	void OnDestroy()
	{
		isDestroyed = true;
	}

	public void Init()
	{

	}

	private void Init(SoundItem sound)
	{
		sound.audioSource = gameObject.AddComponent<AudioSource>();
		
		if (sound.isMultiLanguage)
		{
			// audioLanguages must have an entry for each index of audioClips. The first clip whose
			// language equals the current one is used, and if none matches, the clip stays unset.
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
			// Needs at least one clip in audioClips.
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
		// Initialised at once so that an item added after Start can be played immediately.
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
	/// With forcePlayerPrefs, the stored value is read, defaulting to 1; otherwise the cached
	/// fields are used. Background is scaled by 0.4, so a stored 0.5 returns 0.2. Any other type
	/// returns 1.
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
			float bVolume = forcePlayerPrefs ? PlayerPrefs.GetFloat(PREF_VOLUME_BACKGROUND, 1) : volumeBackground;
			return bVolume * 0.4f;
		}

		return 1;
	}

	public void SetSoundEnabled(bool enabled)
	{
		foreach (SoundItem sound in sounds)
		{
			if (sound.audioSource != null)
			{
				sound.audioSource.mute = !enabled;
			}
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

		// Uses the cached volumes, which stay 0 until a Start or SetVolume sets them, so earlier
		// calls return here.
		if (GetVolume(sound.type) <= 0)
		{
			return;
		}

		// An atomic item starts only when idle and is skipped while it plays; otherwise a one-shot
		// overlaps any sound already playing.
		if (sound.atomic) {
			if (!sound.audioSource.isPlaying) {
				sound.audioSource.Play ();
			}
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
			// Only the first item with the name counts, and no match returns false.
			if (sound.name.Equals(name))
			{
				return sound.audioSource.isPlaying;
			}
		}

		return false;
	}
}
