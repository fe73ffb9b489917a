using UnityEngine;

public class SEC_Lu : MonoBehaviour
{
	public AF2DCharacter characterLightsTop;
	public AF2DCharacter characterLightsSide;
	public AF2DCharacter characterLukas;

	private AF2DCharacter characterLu;

	void Start()
	{
		characterLu = GetComponent<AF2DCharacter>();

		characterLu.OnStateChangedEvent += OnStateChangedEvent;
		characterLukas.OnStateChangedEvent += OnStateChangedEvent;
	}

	void OnStateChangedEvent(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState)
	{
		// Lu reaching idle makes Lukas tap; Lukas tapping turns the lights on and the side light
		// red, and Lukas idle turns them off.
		if (character == characterLu)
		{
			// у Лю ожидание, запустить нажатие у Лукаса
			if (currentState.IsName("Lu_idle"))
				characterLukas.animator.SetTrigger("click");
		}
		else if(character == characterLukas)
		{
			// у Лукаса ожидание, выключить светофоры
			if (currentState.IsName("Lukas_idle"))
			{
				characterLightsTop.animator.SetTrigger("off");
				characterLightsSide.animator.SetTrigger("off");
			}

			// у Лукаса нажатие, включить верхний светофор и красный сигнал у боковых светофоров
			else if (currentState.IsName("Lukas_tap"))
			{
				characterLightsTop.animator.SetTrigger("on");
				characterLightsSide.animator.SetTrigger("red");
			}
		}
	}
}
