/*
 * On Awake, swaps the TextMesh font to Roboto-Medium and its material to a masked Roboto material
 * from Resources, and lowers line spacing by 0.014.
 */
using UnityEngine;

public class FontSwitcherMasked : MonoBehaviour {

	private bool switchingEnabled = true;
	void Awake () {
		if (switchingEnabled) {
			TextMesh textMesh = GetComponent<TextMesh>();
			
			Font newFont = Resources.Load ("Roboto-Medium") as Font;
			Material newMTL = Resources.Load ("Roboto_Masked") as Material;
			Renderer r = GetComponent<Renderer>();
			// A material whose string form contains Arial_Masked_URL gets the URL variant instead.
			if(r.material.ToString().Contains("Arial_Masked_URL")) {
				newMTL = Resources.Load ("Roboto_Masked_Url") as Material;
			}
			r.material = newMTL;
			textMesh.font = newFont;
			textMesh.lineSpacing = textMesh.lineSpacing - 0.014f;
		}
	}
}
