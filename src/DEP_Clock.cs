/*
 * Shows the device's local time using two direct child transforms found by name, a minute hand and
 * an hour hand. A coroutine started in Start refreshes them once a minute. A tap release spins the
 * hands from where they are, the minute hand twelve turns and the hour hand one, over five
 * seconds. At the end it snaps them back to their angles at the start of the spin. A flag ignores
 * taps during a spin, and the sound plays only when a spin starts.
 */
using UnityEngine;
using System;
using System.Collections;

public class DEP_Clock : MonoBehaviour {	
  public string soundName;
  
  private AF2DCharacter character;
  private Transform handleMinute;
  private Transform handleHour;
  private Vector3 originAngleMinute;
  private Vector3 originAngleHour;

  private bool isAnimating;

  public bool isActive { get; set; }

  private void Start () {
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnClickEvent;

    // Only direct children are searched. A name containing both words counts as the minute hand,
    // and a later match overwrites an earlier one.
    foreach (Transform child in transform) {
      if (child.name.ToLower().Contains("minute")) {
        handleMinute = child;
      } else if (child.name.ToLower().Contains("hour")) {
        handleHour = child;
      }
    }

    originAngleMinute = handleMinute.localEulerAngles;
    originAngleHour = handleHour.localEulerAngles;

    StartCoroutine(ClockRoutine());
  }
  
  private void OnDestroy() {
    isActive = false;
    StopAllCoroutines();

    if (character != null) {
      character.OnClickEvent -= OnClickEvent;
    }
  }

  private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
    if (e == TouchEvent.UP) {
      StartCoroutine(RotateRoutine());
    }
  }

  private void SetTime(DateTime date) {
    // Angles are subtracted so the hands turn clockwise on screen. At 15:30 the minute hand sits
    // 180° from its origin. For the hour hand, 60 × 15 + 30 = 930 minutes, and 930 % 720 = 210,
    // which gives 105°, the same as at 3:30.
    handleMinute.localRotation = Quaternion.AngleAxis(originAngleMinute.z - 360 * (date.Minute / 60f), Vector3.forward);
    handleHour.localRotation = Quaternion.AngleAxis(originAngleHour.z - 360 * ((60 * date.Hour + date.Minute) % 720 / 720f), Vector3.forward);
  }

  private IEnumerator ClockRoutine() {
    isActive = true;
    
    while (isActive) {
      SetTime(DateTime.Now);

      // The wait is measured from this update, not from the minute boundary, so the display can
      // lag by up to a minute.
      yield return new WaitForSeconds(60);
    }
  }
  
  private IEnumerator RotateRoutine() { 
    if (isAnimating) {
      yield break;
    }
    
    isAnimating = true;

    // The sound is played after the guard, so it plays only when a spin actually starts.
    Singleton<SoundManager>.instance.Play(soundName);
      
    Vector3 startAngleMinute = handleMinute.localEulerAngles;
    Vector3 startAngleHour = handleHour.localEulerAngles;
    float rotationCountMinute = 12;
    float rotationCountHour = 1;

    float t = 0f;
    float duration = 5f;

    while (t < duration) {
      // A refresh from ClockRoutine during a spin is overwritten on the next fixed step. The
      // snap-back below restores the angles from the start of the spin, not the current time.
      yield return new WaitForFixedUpdate();

      t += Time.fixedDeltaTime;
      // step runs from 0 to slightly past 1, so the minute hand turns about 12 × 360 = 4320° while
      // the hour hand turns 360°.
      float step = t / duration;
      
      handleMinute.localRotation = Quaternion.AngleAxis(startAngleMinute.z - 360 * step * rotationCountMinute, Vector3.forward);
      handleHour.localRotation = Quaternion.AngleAxis(startAngleHour.z - 360 * step * rotationCountHour, Vector3.forward);
    }
    
    handleMinute.localRotation = Quaternion.Euler(startAngleMinute);
    handleHour.localRotation = Quaternion.Euler(startAngleHour);
  
    isAnimating = false;
  }
}
