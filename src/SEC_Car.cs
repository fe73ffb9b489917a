using System.Collections;
using UnityEngine;

public class SEC_Car : MonoBehaviour
{
	/// <summary>аниматор машины</summary>
	private Animator anim;
	/// <summary>Будет ли еще ездить?</summary>
	public bool shouldDrive { get; set; }

	/// <summary>
	/// Время старта машинки
	/// </summary>
	private float startTime;

	// Use this for initialization
	void Start ()
	{
		shouldDrive = true;
		anim = GetComponent<Animator>();
		StartCoroutine(Drive());
	}

	/// <summary>
	/// Машинка каждые 30 секунд запускается снова до тех пор, пока не будет сброшен флаг shouldDrive
	/// </summary>
	IEnumerator Drive()
	{
		// Polls each frame and fires drive once every 30 seconds of game time, the first time
		// right away since startTime starts at zero.
		while(shouldDrive)
		{
			if (Time.time - startTime >= 30f)
			{
				startTime = Time.time;
				anim.SetTrigger("drive");
				yield return null;
			}
			yield return null;
		}
		yield return null;
	}
}
