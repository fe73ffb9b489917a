/*
 * Blinks one button of the memory game when asked and, each time its animator leaves the blink
 * state, notifies the CBP_Game found in the scene so the game can take its next step.
 */
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class CBP_Play : MonoBehaviour {

	private CBP_Game mother;

	private AF2DCharacter character;

	#region Unity Methods
	void Start () {
		mother = FindObjectOfType<CBP_Game>();
		character = GetComponent<AF2DCharacter>();
		character.OnStateChangedEvent += OnStateChangedEvent;
	}

	void OnDestroy () {
		character.OnStateChangedEvent -= OnStateChangedEvent;
	}
	#endregion

	#region Methods
	private void OnStateChangedEvent(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState )
	{	 
		if(previousState.IsName("blink"))
		{
			mother.OnAnimationSequence();
		}
	}
	
	public void Play()
	{	
		character.animator.SetTrigger("blink");
	}
	#endregion

}
