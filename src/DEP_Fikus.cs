/*
 * Provides two public actions. One spawns a leaves prefab from Resources, drawn far back in the
 * Default sorting layer. The other fires "click" on the cleaner's animator.
 */
using UnityEngine;

public class DEP_Fikus : MonoBehaviour {
	public AF2DCharacter cleanerMan;

	private Animator cleanerManAnimator;

	void Start () {
		if (cleanerMan != null) {
			cleanerManAnimator = cleanerMan.GetComponent<Animator>();
		}
	}

	public void SpawnLeaves() {
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/PE_FikusLeaves"));
		go.GetComponent<Renderer>().sortingLayerName = "Default";
		go.GetComponent<Renderer>().sortingOrder = -300;
	}

	public void CleanUp() {
		// The trigger is skipped when no cleaner was assigned in Start or its animator has no
		// controller.
		if (cleanerManAnimator != null && cleanerManAnimator.runtimeAnimatorController != null) {
			cleanerManAnimator.SetTrigger("click");
		}
	}
}
