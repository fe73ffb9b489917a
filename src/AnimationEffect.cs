/*
 * Plays transform animations made of timed parts: each AnimationPart moves, rotates and scales a
 * Transform in a coroutine hosted by a caller-supplied MonoBehaviour. An AnimationSequence runs
 * its parts one after another by listening to each part's completion event. The sequence captures
 * the object's position, rotation and scale once when played and hands that pose to every part. A
 * part with revert set uses that pose to return the object to where the sequence began.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Animation effect (reusable)
/// </summary>

#region [ Animation Part ]

[Serializable]
public class AnimationPart
{
	#region [ Inside Params ]

	[XmlAttribute("duration")]
	public float duration = 1f;
	[XmlAttribute("delay")]
	public float delay;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private Vector3 originLocalScale;

	// [ Translation ]
	public Transformation translation;
	// [ Rotation ]
	public Transformation rotation;
	// [ Scale ]
	public Transformation scale;

	#endregion

	#region [ Contructors ]

	public AnimationPart()
	{
		translation = new Transformation();
		rotation = new Transformation();
		scale = new Transformation();
	}

	public AnimationPart(
		Transformation translation,
		Transformation rotation,
		Transformation scale,
		float duration = 1f,
		float delay = 0f)
	{
		this.translation = translation;
		this.rotation = rotation;
		this.scale = scale;
		this.duration = duration;
		this.delay = delay;
	}

	/// <summary>
	/// Copies the timing values and assigns the same three transformation references; subscribers
	/// of the source's completion event are not carried over.
	/// </summary>
	public AnimationPart(AnimationPart animationPart)
	{
		this.duration = animationPart.duration;
		this.delay = animationPart.delay;
		this.translation = animationPart.translation;
		this.rotation = animationPart.rotation;
		this.scale = animationPart.scale;
	}

	#endregion

	#region [ Public Methods ]

	public delegate void OnCompletedListener(Transform transform);
	public event OnCompletedListener OnCompletedEvent;

	/// <summary>
	/// Stores the sequence's origin pose and starts the coroutine on the host; it returns at once,
	/// and completion is reported through OnCompletedEvent.
	/// </summary>
	public void Play(
		MonoBehaviour animator,
		Transform transform,
		Vector3 originPosition,
		Quaternion originRotation,
		Vector3 originLocalScale)
	{
		this.originPosition = originPosition;
		this.originRotation = originRotation;
		this.originLocalScale = originLocalScale;
		animator.StartCoroutine(AnimateTransform(transform));
	}

	#endregion

	#region [ Private Methods ]

	/// <summary>
	/// Maps linear progress to eased progress: for t = 0.25, ACCELERATE gives 0.0625 and DECELERATE
	/// gives 0.5; unknown values fall back to linear.
	/// </summary>
	private float Interpolate(float t, Transformation.Interpolator interpolator)
	{
		switch (interpolator)
		{
			case Transformation.Interpolator.LINEAR:
				return t;

			case Transformation.Interpolator.ACCELERATE:
				return t * t;

			case Transformation.Interpolator.DECELERATE:
				return Mathf.Sqrt(t);

			default:
				return t;
		}
	}

	private IEnumerator AnimateTransform(Transform transform)
	{
		float t = 0f;
		// The configured duration is scaled by 0.375, so a duration of 2 runs for 0.75 seconds.
		float duration = 0.375f * this.duration;

		Vector3 translateOrigin = Vector3.zero;
		Vector3 scaleOrigin = Vector3.zero;

		if(translation.enabled)
		{
			// COPIES: important not to edit translation from and to
			translateOrigin = new Vector3(
				transform.position.x,
				transform.position.y,
				transform.position.z
			);
		}

		if(scale.enabled)
		{
			// COPIES: important not to edit scale from and to
			scaleOrigin = new Vector3(
				transform.localScale.x,
				transform.localScale.y,
				transform.localScale.z
			);
		}

		// Before a delay the object is snapped to its start pose, so it does not keep its current
		// pose until the wait ends.
		if(this.delay > 0)
		{
			if(translation.enabled)
			{
				transform.position = translateOrigin + translation.from;
			}

			if(rotation.enabled)
			{
				transform.rotation = Quaternion.Euler(rotation.from);
			}

			if(scale.enabled)
			{
				// Scale values are fractions of the origin scale added to a base: origin (1,1,1)
				// with from (-0.5,-0.5,-0.5) starts at (0.5,0.5,0.5), and a zero from starts at
				// the scale the object had when this part began.
				transform.localScale = (scale.from == Vector3.zero ? scaleOrigin : this.originLocalScale) + Vector3.Scale(this.originLocalScale, scale.from);
			}
				
			yield return new WaitForSeconds(this.delay);
		}

		// t can overshoot 1 on the last frame, for example 1.02, but Vector3.Lerp and
		// Quaternion.Lerp clamp it, so the last frame lands on the end values.
		while (t < 1f)
		{
			// Time.deltaTime is already scaled by Time.timeScale.
			t += Time.deltaTime / duration; 

			if(translation.enabled)
			{
				// Translation offsets are relative to the position at the start of this part; with
				// revert the object travels from there back to the sequence's origin position.
				transform.position = Vector3.Lerp(
					translation.revert ? translateOrigin : translateOrigin + translation.from,
					translation.revert ? originPosition : translateOrigin + translation.to,
					this.Interpolate(t, translation.interpolator)
				);
			}

			if(rotation.enabled)
			{
				// Rotation from and to are absolute Euler angles; with revert the start is the
				// current rotation, re-read every frame, and the target is the origin rotation.
				transform.rotation = Quaternion.Lerp(
					rotation.revert ? transform.rotation : Quaternion.Euler(rotation.from),
					rotation.revert ? originRotation : Quaternion.Euler(rotation.to),
					this.Interpolate(t, rotation.interpolator)
				);
			}

			if(scale.enabled)
			{
				// With revert, scale returns to the origin scale; otherwise it ends at origin plus
				// origin scaled by to, so to (0.2,0.2,0.2) on (1,1,1) ends at (1.2,1.2,1.2).
				transform.localScale = Vector3.Lerp(
					scale.revert ? scaleOrigin : (scale.from == Vector3.zero ? scaleOrigin : this.originLocalScale) + Vector3.Scale(this.originLocalScale, scale.from),
					scale.revert ? this.originLocalScale : this.originLocalScale + Vector3.Scale(this.originLocalScale, scale.to),
					this.Interpolate(t, scale.interpolator)
				);
			}
			yield return 0;
		}

		if (OnCompletedEvent != null)
		{
			// Subscribers stay, so the sequence's own handler chains the parts on every run.
			OnCompletedEvent.Invoke(transform);
		}
	}

	#endregion
}

#endregion

#region [ Animation Sequence ]

/// <summary>
/// Shares one host, target and origin pose across its parts; currentAnimationPartIndex tracks the
/// running part and is reset to 0 after the last one.
/// </summary>
[Serializable]
public class AnimationSequence
{
	#region [ Inside Params ]

	[XmlAttribute("name")]
	public string name;
	[XmlArray("parts")]
	[XmlArrayItem("part")]
	public List<AnimationPart> animationPartList = new List<AnimationPart>();
	private int currentAnimationPartIndex;
	private MonoBehaviour animator;
	private Transform transform;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private Vector3 originLocalScale;

	#endregion

	#region [ Constructors ] 

	public AnimationSequence()
	{
		this.name = "New";
	}

	public AnimationSequence(
		string name,
		List<AnimationPart> animationPartList)
	{
		this.name = name;
		this.animationPartList = animationPartList;

		foreach(var animationPart in animationPartList)
		{
			animationPart.OnCompletedEvent += OnAnimationPartCompleted;
		}
	}

	/// <summary>
	/// Builds a new part for each source part and subscribes only this sequence to them, so
	/// chaining the copy never drives the source sequence.
	/// </summary>
	public AnimationSequence(AnimationSequence animationSequence)
	{
		this.name = animationSequence.name;
		this.animationPartList = new List<AnimationPart>();

		foreach(var animationPart in animationSequence.animationPartList)
		{
			this.animationPartList.Add(new AnimationPart(animationPart));
		}

		foreach(var animationPart in animationPartList)
		{
			animationPart.OnCompletedEvent += OnAnimationPartCompleted;
		}
	}

	#endregion

	#region [ Public Methods ]

	public delegate void OnCompletedListener(string name, Transform transform);
	public event OnCompletedListener OnCompletedEvent;

	/// <summary>
	/// Completion listeners are cleared once they fire, both here and after the last part, so a
	/// caller subscribes again before each Play.
	/// </summary>
	public void Play(
		MonoBehaviour animator,
		Transform transform,
		float delay = 0f)
	{
		// No animation parts, immediately completed
		if(animationPartList == null || animationPartList.Count == 0)
		{
			if (OnCompletedEvent != null)
			{
				OnCompletedEvent.Invoke(name, transform);
				OnCompletedEvent = null;
			}
			return;
		}

		this.animator = animator;
		this.transform = transform;
		this.originPosition = transform.position;
		this.originRotation = transform.rotation;
		this.originLocalScale = transform.localScale;

		// Add to the first
		if(delay > 0)
		{
			// The part reads its delay as it starts, so the extra delay is taken back after it.
			this.animationPartList[0].delay += delay;
		}

		this.PlayAnimationPart(0, this.animator, this.transform);

		if(delay > 0)
		{
			this.animationPartList[0].delay -= delay;
		}
	}

	#endregion

	#region [ Private Methods ]

	private void PlayAnimationPart(int index, MonoBehaviour animator, Transform transform)
	{
		if(index < animationPartList.Count)
		{
			animationPartList[index].Play(
				animator,
				transform,
				this.originPosition,
				this.originRotation,
				this.originLocalScale
			);
		}
	}

	/// <summary>
	/// Runs when a part finishes: with three parts, part 0 finishing plays part 1, and part 2
	/// finishing moves the index to 3, resets it to 0 and fires the sequence's completion.
	/// </summary>
	private void OnAnimationPartCompleted(Transform transform)
	{
		this.currentAnimationPartIndex++;
		if(currentAnimationPartIndex < animationPartList.Count)
		{
			PlayAnimationPart(currentAnimationPartIndex, this.animator, this.transform);
		}
		else
		{
			this.currentAnimationPartIndex = 0;

			if (OnCompletedEvent != null)
			{
				OnCompletedEvent.Invoke(name, transform);
				OnCompletedEvent = null;
			}
		}
	}

	#endregion
}

#endregion
