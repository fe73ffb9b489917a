/*
 * Builds a row of life icons along the top edge of the scene rect and sets how many of them show
 * as full. Init must run before SetLife. It creates one prefab instance per life and plays each
 * icon's entry animation in turn.
 */
using UnityEngine;
using System.Collections;

public class LifeCounter : MonoBehaviour {

	private LifeIndicator[] lifes;

	public void Init (int lifeCount) {
		this.lifes = new LifeIndicator[lifeCount];

		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/Misc");
		for (int i=0; i<lifeCount; i++) {
			// Icons are width+20 apart, starting one width in from xMin; with width 40, icon 2
			// sits at xMin+160. Sprites 2 and 3 of Textures/Misc are the full and empty images.
			LifeIndicator life = CreateIndicator(i, 
			                   	 this.transform, 
			                     new Vector3(Singleton<ScreenManager>.instance.sceneRect.xMin + i*sprites[2].rect.width + i*20 + sprites[2].rect.width, Singleton<ScreenManager>.instance.sceneRect.yMax - sprites[2].rect.height, 0),
			                     sprites[2],
			                     sprites[3]);

			this.lifes[i] = life;
			// The entry animations are staggered 0.33 s apart, so icon 2 plays at 0.66 s.
			StartCoroutine(PlayNewDelayed(lifes[i], i*0.33f));
		}
	}

	public LifeIndicator CreateIndicator(int index, Transform parent, Vector3 position, Sprite spriteFull, Sprite spriteEmpty) {
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Life"), position, Quaternion.identity) as GameObject;
		go.name = "Life_" + (index < 10 ? "0" : string.Empty) + index;
		go.transform.parent = parent;
		
		return go.GetComponent<LifeIndicator>();
	}

	public void SetLife(int numberOfLives) {
		if (this.lifes == null) {
			Debug.LogWarning("Life counter was not initialized!");
			return;
		}

		for (int i=0; i<this.lifes.Length; i++) {
			// With 3 lives, SetLife(1) fills only icon 0. A value at or above the length fills all
			// icons, and a value at or below zero fills none.
			this.lifes[i].SetIsFull(i < numberOfLives);
		}
	}

	private IEnumerator PlayNewDelayed(LifeIndicator li, float seconds) {
		yield return new WaitForSeconds(seconds);

		li.PlayNew();
	}
}
