/*
 * Spawns the big leaves prefab from Resources at a fixed world position, drawn far back in the
 * Default sorting layer. Start and CleanUp do nothing.
 */
using UnityEngine;

public class DES_Fikus : MonoBehaviour {
	void Start () {
	}

	public void SpawnLeaves() {
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/PE_FikusLeavesBig"), new Vector3(-450f, 150f, 0f), Quaternion.identity);
		go.GetComponent<Renderer>().sortingLayerName = "Default";
		go.GetComponent<Renderer>().sortingOrder = -300;
	}

	public void CleanUp() {
	}
}
