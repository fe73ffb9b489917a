/*
 * Walks its own transform and all descendants, adding FontSwitcher, or FontSwitcherMasked when
 * masked is true, to every object that has a TextMesh.
 */
using UnityEngine;

public class FontSwitcherSetup : MonoBehaviour {
	
	public void AddFontSwitchers (bool masked) {
		AddFontSwitchersRecirsive (this.transform, masked);
	}
	
	void AddFontSwitchersRecirsive (Transform transformToUse, bool masked) {
		if(transformToUse.gameObject.GetComponent<TextMesh> () != null) {
			if(masked) {
				// The presence check keeps repeated calls from adding a second switcher, whose
				// Awake would lower the line spacing again.
				if(transformToUse.gameObject.GetComponent<FontSwitcherMasked> () == null) {
					transformToUse.gameObject.AddComponent<FontSwitcherMasked> ();
				}
			} else {
				if(transformToUse.gameObject.GetComponent<FontSwitcher>() == null) {
					transformToUse.gameObject.AddComponent<FontSwitcher>();
				}
			}
		}
		foreach ( Transform T in transformToUse) {
			if(T != transformToUse) {
				AddFontSwitchersRecirsive(T, masked);
			}
		}
	}
	
	public void RemoveFontSwitchers (bool masked) {
		RemoveFontSwitchersRecirsively (this.transform, masked);
	}
	
	public void RemoveFontSwitchersRecirsively (Transform transformToUse, bool masked) {
		foreach ( Transform T in transformToUse) {
			if(T != transformToUse) {
				RemoveFontSwitchersRecirsively(T, masked);
			}
		}
	}
}
