/*
 * Runs a cargo tow scene. Releasing a tap on the sign while the car's animator is in its idle
 * state fires "click" on the car, driver and umbrella animators and plays a sound. A polling loop
 * does the same by itself once more than sixty seconds have passed since the last start. Every car
 * state change swaps the arrow and drawing sprites between their on and off versions. Both start
 * paths stamp the start time, so a tap postpones the next automatic run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DEP_CargoSign : MonoBehaviour  {
  private const float ANIMATION_PERIOD_TIME = 60f;
  
  public AF2DCharacter characterDriver;
  public AF2DCharacter characterCar;
  public AF2DCharacter characterUmbrellla;
  
  private AF2DCharacter characterShield;
    
  public SpriteRenderer spriteArrowOn;
  public SpriteRenderer spriteArrowOff;
  public SpriteRenderer spriteDrawingOn;
  public SpriteRenderer spriteDrawingOff;

  public string soundName;

  private float startTimeAnimation;
  private bool isActive;

  private void Start () {
    characterShield = GetComponent<AF2DCharacter>();
    characterShield.OnClickEvent += OnClickEvent;

    characterCar.OnStateChangedEvent += OnStateChangedEvent;

    startTimeAnimation = Time.time;

    StartCoroutine(TriggerRoutine());
  }
  
  void OnDestroy() {
    characterCar.OnStateChangedEvent -= OnStateChangedEvent;
    isActive = false;
    StopAllCoroutines();
  }

  private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
    // Requiring idle keeps a tap from restarting the sequence mid-animation. IsIdle reads only
    // layer 0 of the car's animator.
    if (e == TouchEvent.UP && IsIdle()) {
      StartAnimation();
      Singleton<SoundManager>.instance.Play(soundName);
    }
  }

  private void OnStateChangedEvent(AF2DCharacter character, int layer, AnimatorStateInfo previousState,
    AnimatorStateInfo currentState) {
    Invalidate();
  }

  private void StartAnimation() {
    startTimeAnimation = Time.time;
    characterCar.animator.SetTrigger("click");
    characterDriver.animator.SetTrigger("click");
    characterUmbrellla.animator.SetTrigger("click");
  }

  private bool IsIdle() {
    return characterCar.animator.GetCurrentAnimatorStateInfo(0).IsName("Cargotowcar_idle");
  }

  private void Invalidate() {
    bool isIdle = IsIdle();

    // The "on" versions show while the car is away from its idle state; the "off" versions show
    // while it idles.
    spriteArrowOn.enabled = !isIdle;
    spriteDrawingOn.enabled = !isIdle;
    spriteArrowOff.enabled = isIdle;
    spriteDrawingOff.enabled = isIdle;
  }

  private IEnumerator TriggerRoutine() {
    // If the routine were started a second time while the loop runs, this guard would return
    // instead of running a second loop.
    if (isActive) {
      yield break;
    }

    isActive = true;
    
    while (isActive) {
      yield return new WaitForSeconds(3);

      // Polled every 3 seconds, so an automatic start lands roughly 60 to 63 seconds after the
      // previous one, and only if the car is idle at that poll.
      if (IsIdle() && Time.time - startTimeAnimation > ANIMATION_PERIOD_TIME) {
        StartAnimation();
      }
    }
  }
}
