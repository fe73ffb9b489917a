/*
 * Destroys its own GameObject immediately once seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterSeconds : MonoBehaviour {

	public float seconds = 1f;

	private void Start () {
		StartCoroutine (DestroyRoutine ());
	}

	private IEnumerator DestroyRoutine() {
		yield return new WaitForSeconds (this.seconds);

		DestroyImmediate (this.gameObject);
	}
}
