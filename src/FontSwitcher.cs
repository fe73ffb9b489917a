/*
 * On Awake, swaps the TextMesh font to Roboto-Medium from Resources, gives its renderer
 * robotoFontMaterial and lowers line spacing by 0.014.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour {

	public Material robotoFontMaterial;
	
	private bool switchingEnabled = true;
	void Awake () {
		if(switchingEnabled) {
			TextMesh textMesh = GetComponent<TextMesh>();
			
			Font newFont = Resources.Load ("Roboto-Medium") as Font;
			Renderer r = GetComponent<Renderer>();
			r.material = robotoFontMaterial;
			textMesh.font = newFont;
			textMesh.lineSpacing = textMesh.lineSpacing - 0.014f;
		}
	}
}
