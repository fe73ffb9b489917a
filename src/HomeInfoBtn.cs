/*
 * Swaps one button's title between a normal and a selected text, both bound to the same localized
 * resource ID.
 */
using UnityEngine;

public class HomeInfoBtn : MonoBehaviour {
    public MultiLanguageText titleNormal;
    public MultiLanguageText titleSelected;

    public void SetResourceID(string resourceID) {
        titleNormal.resourceId = resourceID;
        titleSelected.resourceId = resourceID;
    }

    public void SetSelected(bool seletced) {
        titleNormal.gameObject.SetActive(!seletced  );
        titleSelected.gameObject.SetActive(seletced);
    }
}
