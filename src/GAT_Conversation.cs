/*
 * Links two characters into a question and an answer. A tap on either character fires the
 * tourist's "question" trigger. When the tourist finishes a transition into the "tab_TouristMan1"
 * state, the stewardess gets the "Answer" trigger.
 */
using UnityEngine;

public class GAT_Conversation : MonoBehaviour
{
	public AF2DCharacter tourist;
	public AF2DCharacter stewardess;

	private Animator touristAnim;
	private Animator stewardessAnim;

	private bool isPlaying;

	void Start()
	{
		tourist.OnClickEvent += touristClick;
		tourist.OnTransitionEndEvent += touristState;

		stewardess.OnClickEvent += stewardessClick;
		stewardess.OnStateChangedEvent += stewardessState;

		touristAnim = tourist.GetComponent<Animator>();
		stewardessAnim = stewardess.GetComponent<Animator>();
	}

	private void touristClick(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		isPlaying = true;
		touristAnim.SetTrigger("question");
	}

	/// <summary>
	/// This runs on the tourist's transition end, so the answer starts only after the tourist has
	/// reached that state.
	/// </summary>
	private void touristState(AF2DCharacter character, int layer, AnimatorStateInfo currentState)
	{
		if (currentState.IsName("tab_TouristMan1"))
		{
			stewardessAnim.SetTrigger("Answer");
		}
	}

	private void stewardessClick(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		if (!isPlaying)
		{
			isPlaying = true;
		}
		touristAnim.SetTrigger("question");
	}

	private void stewardessState(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState)
	{
	}
}
