/*
 * Holds one XML-serializable tween step: an enabled flag, from and to vectors, a revert flag and
 * an easing choice. Only from and to are written as child elements rather than attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Transformation
{
	#region Transformation

	public enum Interpolator
	{
		LINEAR,
		ACCELERATE,
		DECELERATE
	}

	#endregion

	#region Properties

	[XmlAttribute("enabled")]
	public bool enabled;
	public Vector3 from;
	public Vector3 to;

	[XmlAttribute("revert")]
	public bool revert;

	[XmlAttribute("interpolator")]
	public Interpolator interpolator;

	#endregion

}
