using UnityEngine;
using System;

// =====================================================================================
// <summary>
// This file contains the AF2DCharacter class.
// </summary>
// =====================================================================================

/// <summary>
/// This class creates an animatable work character.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AF2DCharacter : MonoBehaviour
{
    /// <summary>
    /// The delegate for a click event.
    /// </summary>
    /// <param name="character"> The character to be consumed. </param>
    /// <param name="sprite"> The sprite of the character that caught the click. </param>
    /// <param name="e"> The touch event to be consumed. </param>
	public delegate void ClickListener(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e);

    /// <summary>
    /// The delegate for a long press event.
    /// </summary>
    /// <param name="character"> The character to be consumed. </param>
    /// <param name="sprite"> The sprite of the character that caught the click. </param>
    /// <param name="seconds"> The seconds for which the caracter was pressed. </param>
    public delegate void LongPressListener(AF2DCharacter character, SpriteRenderer sprite, float seconds);

    /// <summary>
    /// The delegate for a state change event.
    /// </summary>
    /// <param name="character"> The character to be consumed. </param>
    /// <param name="layer"> The layer in which the character was in. </param>
    /// <param name="previousState"> The state the character was in. </param>
    /// <param name="currentState"> The state the character will be changed to. </param>
    public delegate void StateListener(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState);

    /// <summary>
    /// The delegate called for transition events.
    /// </summary>
    /// <param name="character"> The character to be consumed. </param>
    /// <param name="layer"> The layer the character will be changing in. </param>
    /// <param name="currentState"> The state the character is in. </param>
    public delegate void TransitionListener(AF2DCharacter character, int layer, AnimatorStateInfo currentState);

	// =============================================================================

    /// <summary>
    /// The event delegate for character click events.
    /// </summary>
    public event AF2DCharacter.ClickListener OnClickEvent;

    /// <summary>
    /// The event delegate for character long press events.
    /// </summary>
    public event AF2DCharacter.LongPressListener OnLongPressEvent;

    /// <summary>
    /// The event delegate for character state change events.
    /// </summary>
    public event AF2DCharacter.StateListener OnStateChangedEvent;

    /// <summary>
    /// The event delega for character transition start events.
    /// </summary>
    public event AF2DCharacter.TransitionListener OnTransitionStartEvent;

    /// <summary>
    /// The event delegate for character transition before end event.
    /// </summary>
    public event AF2DCharacter.TransitionListener OnTransitionEndEvent;

    /// <summary>
    /// The default name of the animation trigger.
    /// </summary>
    public const string DEFAULT_TRIGGER_NAME = "click";

    /// <summary>
    /// A flag indicating whether the character is clickable or not.
    /// </summary>
    public bool isClickable;

    /// <summary>
    /// The Animator component attached to the character.
    /// </summary>
    public Animator animator { get; private set; }

    /// <summary>
    /// The name of the trigger that switches the character into click state.
    /// </summary>
    public string triggerName { get; set; }

    /// <summary>
    /// A flag indicating wheter the character is idle or not.
    /// </summary>
    public bool isIdle { get; private set; }

    /// <summary>
    /// The name of the tag assigned to the character.
    /// </summary>
    public string atlasPackingTag;

    /// <summary>
    /// The path to the character atlas texture file.
    /// </summary>
    public string[] atlasTexturePath;

    /// <summary>
    /// The path to the character atlas information file.
    /// </summary>
    public string[] atlasInfoPath;

    /// <summary>
    /// The character state layers.
    /// </summary>
    private StateLayer[] stateLayers;

    // =============================================================================

    /// <summary>
    /// Called when the object is being created.
    /// </summary>
    private void Awake()
    {
        // Set in Awake so the default trigger is in place before any other script's Start can
        // assign a custom name.
        triggerName = AF2DCharacter.DEFAULT_TRIGGER_NAME;
    }

    /// <summary>
    /// Called after all other objects are created and just before rendering.
    /// </summary>
    private void Start()
    {
        animator = GetComponent<Animator>();

        // One entry per animator layer; FixedUpdate indexes this array by layer, so it must exist
        // before the first FixedUpdate.
        stateLayers = new StateLayer[animator.layerCount];

        for (int i = 0; i < animator.layerCount; ++i)
		{
			stateLayers[i] = new StateLayer();
            stateLayers[i].currentState = animator.GetCurrentAnimatorStateInfo(i);
            // Previous equals current at start, so no state change event fires for the initial
            // state.
            stateLayers[i].previousState = stateLayers[i].currentState;
        }

        // Subscribed in Start, so InputManager.instance must already exist by then; OnDestroy
        // undoes this.
        InputManager.instance.OnClickEvent += OnClick;
        InputManager.instance.OnLongPressEvent += OnLongPress;
    }

    /// <summary>
    /// Called when the object is about to be destroyed.
    /// </summary>
    private void OnDestroy()
	{
        // The manager may already be destroyed during scene teardown, so unsubscribe only when it
        // still exists.
        if (InputManager.instance != null)
        {
            InputManager.instance.OnClickEvent -= OnClick;
            InputManager.instance.OnLongPressEvent -= OnLongPress;
        }
    }

    /// <summary>
    /// This function is called every fixed time interval.
    /// </summary>
    private void FixedUpdate()
    {
        for (int layer = 0; layer < stateLayers.Length; ++layer)
        {
            stateLayers[layer].currentState = animator.GetCurrentAnimatorStateInfo(layer);

            if (animator.IsInTransition(layer))
            {
                // Each layer keeps its own flag, so one layer's blend does not start or end events
                // for another.
                if (!stateLayers[layer].wasInTransition)
                {
					if (OnTransitionStartEvent != null) OnTransitionStartEvent(this, layer, stateLayers[layer].currentState);
                }
            }
            else if (stateLayers[layer].wasInTransition)
            {
                // The end event reports the state left behind, because previousState is only
                // updated once the name hash changes below.
                if (OnTransitionEndEvent != null) OnTransitionEndEvent(this, layer, stateLayers[layer].previousState);
            }

            // A change is detected by name hash alone, so re-entering the same state does not
            // raise an event.
            if (stateLayers[layer].previousState.nameHash != stateLayers[layer].currentState.nameHash)
			{
				if (OnStateChangedEvent != null) OnStateChangedEvent(this, layer, stateLayers[layer].previousState, stateLayers[layer].currentState);
                
                stateLayers[layer].previousState = stateLayers[layer].currentState;
                isIdle = false;

                // Clearing the click trigger after a state change stops a stored click from firing
                // a second transition.
                animator.ResetTrigger(triggerName);
			}
			else
			{
				// Idle means the state did not change this step and the layer is not blending.
				isIdle = !animator.IsInTransition(layer);
			}

            stateLayers[layer].wasInTransition = animator.IsInTransition(layer);
        }
	}
	
    /// <summary>
    /// Called when a click event is made.
    /// </summary>
    /// <param name="obj"> The object that caught the click. </param>
    /// <param name="e"> The touch event. </param>
	private void OnClick(GameObject obj, TouchEvent e)
    {
        // Child sprites are matched by name prefix: a child named "Car_body" belongs to a
        // character named "Car".
        if (obj == null || !obj.name.StartsWith(transform.name + "_") || !isClickable) { return; }

        if (OnClickEvent != null) { OnClickEvent(this, obj.GetComponent<SpriteRenderer>(), e); }

        // The animation trigger fires only on release, while listeners hear every touch phase.
        if (e == TouchEvent.UP) { SetTrigger(triggerName); }
    }
	
    /// <summary>
    /// Called when a long press event is made.
    /// </summary>
    /// <param name="obj"> The object that caught the pressing. </param>
    /// <param name="seconds"> The number of seconds the character has been pressed. </param>
	private void OnLongPress(GameObject obj, float seconds)
    {
        if (obj == null || !obj.name.StartsWith(transform.name + "_") || !isClickable) { return; }

	    if (OnLongPressEvent != null) { OnLongPressEvent(this, obj.GetComponent<SpriteRenderer>(), seconds); }
    }

    /// <summary>
    /// Sets the character's clickability state.
    /// </summary>
    /// <param name="isClickable"> The click ability state. </param>
	public void SetClickability(bool isClickable)
    {
        this.isClickable = isClickable;

        // Colliders are toggled along with the flag so that unclickable characters also stop
        // catching raycasts.
        BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D>();
        foreach (BoxCollider2D item in colliders)
        {
            item.enabled = this.isClickable;
        }
	}

    /// <summary>
    /// Sets a given trigger on if the character is not on transition.
    /// </summary>
    /// <param name="name"> The name of the trigger </param>
	public void SetTrigger(string name)
	{
		// Only layer 0 is checked; a trigger set mid-transition is dropped, not queued.
		if (animator.runtimeAnimatorController != null && animator.IsInTransition(0) == false)
		{
            animator.SetTrigger(name);
		}
	}

    /// <summary>
    /// A class defining a character state.
    /// </summary>
    [Serializable]
    public class StateLayer
    {
        /// <summary>
        /// The current character state.
        /// </summary>
        public AnimatorStateInfo currentState;

        /// <summary>
        /// The previous character state.
        /// </summary>
        public AnimatorStateInfo previousState;

        /// <summary>
        /// A flag indicating whether the layer was in transition or not.
        /// </summary>
        public bool wasInTransition;
    }
}
