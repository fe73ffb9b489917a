/*
 * Runs named animation sequences on transforms and blocks input while any of them run. Play by
 * name finds the first entry in the XML-serializable list with that name, builds a new sequence
 * from it and hands that to the second Play. The second Play subscribes the caller's listener and
 * the completion handler, counts the sequence, disables input if asked, and starts it. Each
 * completion lowers the count, never below zero, and turns input back on once the count is zero.
 * OnDestroy also turns input back on if sequences are still counted.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class AnimationManager : MonoBehaviour 
{
	#region Singleton

	private static AnimationManager AM = null;
	/// <summary>
	/// Returns the cached manager, else one found in the scene, else a new GameObject carrying a
	/// new manager, so the result is never null.
	/// </summary>
	public static AnimationManager instance
	{
		get
		{
			if(AM == null)
			{
				AM = (AnimationManager)FindObjectOfType(typeof(AnimationManager));
			}
			if(AM == null)
			{
				GameObject go = new GameObject("AnimationManager");
				AM = (AnimationManager)go.AddComponent(typeof(AnimationManager));
			}
			return AM;
		}
	}

	#endregion

	#region Animations

	[System.Serializable]
	[XmlRoot("animations")]
	public class Animations
	{
		[XmlArray("list")]
		[XmlArrayItem("animation")]
		public List<AnimationSequence> list = new List<AnimationSequence>();
	}

	#endregion

	#region Properies

	public Animations animations = new Animations();
		
	private int animationCounter = 0;

	#endregion

	#region OnDestroy

	private void OnDestroy()
	{
		if(IsPlaying() && Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.isInputEnabled = true;
		}
	}

	#endregion

	#region Play

	public void Play(Transform transform, string name, bool lockInput = true, AnimationSequence.OnCompletedListener listener = null, float delay = 0.0f)
	{
		foreach(AnimationSequence animationSequence in animations.list)
		{
			if(animationSequence.name == name)
			{
				// The event subscriptions in the overload attach to this new object, not to the
				// stored list entry.
				Play(transform, new AnimationSequence(animationSequence), lockInput, listener, delay);
				return;
			}
		}

		Debug.LogError("Can't find animation: \"" + name + "\"");
	}

	public void Play(Transform transform, AnimationSequence animationSequence, bool lockInput, AnimationSequence.OnCompletedListener listener = null, float delay = 0)
	{
		animationSequence.OnCompletedEvent += listener;
		animationSequence.OnCompletedEvent += OnAnimationSequenceCompleted;

		// Counted whether or not input is locked, so input comes back only after every counted
		// sequence has completed.
		animationCounter++;

		if(Singleton<InputManager>.instance != null && lockInput)
		{
			Singleton<InputManager>.instance.isInputEnabled = false;
		}

		animationSequence.Play(this, transform, delay);
	}

	public void OnAnimationSequenceCompleted(string name, Transform transform)
	{
		animationCounter--;
		// Clamped so a completion without a matching Play cannot push the count below zero.
		animationCounter = animationCounter < 0 ? 0 : animationCounter;

		if(Singleton<InputManager>.instance != null && animationCounter == 0)
		{
			Singleton<InputManager>.instance.isInputEnabled = true;
		}
	}

	#endregion

	#region Utility

	public bool IsPlaying()
	{
		return !(animationCounter == 0);
	}

	#endregion

}
