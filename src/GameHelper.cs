/*
 * Static factories that build a life counter, an action indicator or an achievement sticker, and
 * initialize each one.
 */
using UnityEngine;

public class GameHelper : MonoBehaviour {

	public static LifeCounter CreateLifeCounter(int lifeCount, Transform parent) {
		GameObject go = new GameObject();
		go.name = "LifeCounter";
		go.transform.parent = parent;
		
		LifeCounter counter = go.AddComponent<LifeCounter>();
		counter.Init(lifeCount);
		
		return counter;
	}
	
	public static ActionIndicator CreateActionIndicator(int index, Vector3 position, Vector3 direction, int loopCount, ActionIndicator.OnClickListener onClickListener, Transform parent) {
		GameObject go = new GameObject();
		// Index 7 gives ActionIndicator_07 and 12 gives ActionIndicator_12. Indicators match
		// clicks by name, so two with the same index both fire when either is clicked.
		go.name = "ActionIndicator_" + (index < 10 ? "0" : string.Empty) + index;
		go.transform.parent = parent;
		go.transform.position = position;
		
		ActionIndicator indicator = go.AddComponent<ActionIndicator>();
		indicator.Init(index, position, direction, loopCount, onClickListener);
		
		return indicator;
	}
	
	public static void CreateAchievement(Achievement achievement) {
		// Sticker
		GameObject st = Instantiate (Resources.Load<GameObject>("Prefabs/Sticker")) as GameObject;
		// The sticker is named after the achievement's ToString value.
		st.name = "Sticker_" + achievement.ToString();
		
		Sticker s = st.GetComponent<Sticker>();
		s.Init(achievement, Sticker.Type.ACHIEVE);
	}
}
