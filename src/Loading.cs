/*
 * Shows or hides all children of this object as a loading display while turning the plane about
 * its z axis by -15 degrees per second.
 */
using UnityEngine;

public class Loading : MonoBehaviour 
{
	public Transform plane;

	private bool visible = true;

	public void SetVisible(bool visible = true)
	{
		this.visible = visible;
		SetLoadingObjectsActive(visible);
	}

	private void FixedUpdate()
	{
		// In FixedUpdate, Time.deltaTime returns the fixed step, so the turn rate does not depend
		// on frame rate.
		plane.Rotate(Vector3.forward * Time.deltaTime * -15);
	}

	private void SetLoadingObjectsActive(bool active)
	{
		foreach(Transform transform in transform)
		{
			if(transform != this.transform)
			{
				transform.gameObject.SetActive(active);
			}
		}
	}

	private void OnDestroy()
	{
		enabled = false;
	}

	public bool IsVisible()
	{
		return visible;
	}

}
