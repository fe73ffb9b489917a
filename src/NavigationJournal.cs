/*
 * Shows the number of unlocked achievements on the journal button and hides the counter when the
 * number is zero.
 */
using UnityEngine;
using System.Collections;

public class NavigationJournal : NavigationButton
{
	public GameObject objCounter;
	public MultiLanguageText txtCounter;

	public override void Start ()
	{
		base.Start ();

		// The counter is first filled 0.1 s after Start.
		StartCoroutine (InitDelayed ());
	}

	public void Invalidate()
	{
		int unlockedCount = GameManager.instance.openAchiements.Count;
		txtCounter.textMesh.text = string.Empty + unlockedCount;
		objCounter.SetActive (unlockedCount > 0);
	}

	private IEnumerator InitDelayed(float seconds = 0.1f)
	{
		yield return new WaitForSeconds (seconds);
		Invalidate ();
	}
}
