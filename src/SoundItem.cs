/*
 * Serializable settings for one named sound; the managers' Init gives it an AudioSource at
 * runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents an item in the sound manager.
/// </summary>

[System.Serializable]
public class SoundItem
{

	public string name;
	public bool loop;
	public bool atomic;
	public bool playOnAwake;
	public bool isMultiLanguage;
	public SoundType type;

	public List<AudioClip> audioClips = new List<AudioClip>();
	/// <summary>
	/// Runs parallel to audioClips: entry i is the language of clip i.
	/// </summary>
	public List<Language> audioLanguages = new List<Language>();

	public AudioSource audioSource { get; set; }
}
