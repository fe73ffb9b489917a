/*
 * Animates a weighing scale with three lights and a needle, found among the child sprites by name
 * suffix. Pressing the scale lights green, holding it switches to orange at 2 seconds and red at
 * 4. A release reported by the character or by the global input manager turns all lights off. Each
 * change plays that colour's sound and swings the needle toward a weight of index/3. A new colour
 * stops the running needle tween and starts a fresh one from the current angle.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(AF2DCharacter))]
public class DEP_Scale : MonoBehaviour  {
  private const float HANDLE_ANGLE_SCOPE = 300;

  private AF2DCharacter character;
  private SpriteRenderer spriteGreen;
  private SpriteRenderer spriteOrange;
  private SpriteRenderer spriteRed;
  private Transform handle;
  private Vector3 orginAngleHandle;

  public string[] soundNames = new string[3];
  
  private void Start () {
    Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
    
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnCharacterClickEvent;
    character.OnLongPressEvent += OnCharacterLongPressEvent;
    
    SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
    foreach (SpriteRenderer sprite in sprites) {
      if (sprite.transform.name.ToLower().EndsWith("_green")) {
        spriteGreen = sprite;
      } else if (sprite.transform.name.ToLower().EndsWith("_orange")) {
        spriteOrange = sprite;
      } else if (sprite.transform.name.ToLower().EndsWith("_red")) {
        spriteRed = sprite;
      } else if (sprite.transform.parent.name.ToLower().EndsWith("_handle")) {
        handle = sprite.transform.parent;
      }
    }

    if (spriteGreen == null || spriteOrange == null || spriteRed == null || handle == null) {
      Debug.LogError("DEP_Scale: Sprites not found!");
    }
    
    if (handle != null) {
      orginAngleHandle = handle.localEulerAngles;        
    }
  }
	
  private void OnDestroy() {
    if (Singleton<InputManager>.instance != null) {
      Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
    }

    if (character != null) {
      character.OnClickEvent -= OnCharacterClickEvent;
      character.OnLongPressEvent -= OnCharacterLongPressEvent;
    }
  }

  private void OnClickEvent(GameObject obj, TouchEvent e) {
    if (e == TouchEvent.UP) {
      SetColor(0);
    }
  }
  
  private void OnCharacterClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
    if (e == TouchEvent.DOWN) {
      SetColor(1);
    } else if (e == TouchEvent.UP) {
      SetColor(0);
    }
  }
  
  private void OnCharacterLongPressEvent(AF2DCharacter character, SpriteRenderer sprite, float seconds) {
    // Only a reported duration of exactly 2 or exactly 4 seconds changes the colour; other values
    // do nothing.
    if (seconds == 2f) {
      SetColor(2);
    }
    if (seconds == 4f) {
      SetColor(3);
    }
  }

  private void SetColor(int index) {
    if (index > 0) {
      // Sound entries 0 to 2 belong to colours 1 to 3; index 0, all lights off, plays nothing.
      Singleton<SoundManager>.instance.Play(soundNames[index - 1]);
    }

    spriteGreen.enabled = index == 1;
    spriteOrange.enabled = index == 2;
    spriteRed.enabled = index == 3;

    // Weights run from 0 to 1. Orange (index 2) gives 0.667, which puts the needle target 200°
    // from its rest angle.
    SetWeight(index / 3f);
  }

  private void SetWeight(float weight) {
    // This stops every coroutine on the component; here that is only a previous needle tween, so
    // tweens never overlap.
    StopAllCoroutines();
    
    StartCoroutine(SetWeightRoutine(weight));
  }
  
  private IEnumerator SetWeightRoutine(float weight) {
    Vector3 startAngle = handle.localEulerAngles;
    // Euler angles read back in 0 to 360, and rest with weight 0 targets origin + 360. Treating a
    // z below 1 as 360 keeps the lerp from making a full turn. With origin 0 and weight 1, the
    // lerp runs from 360 down to 60.
    startAngle = (int)startAngle.z == 0 ? new Vector3(0f, 0f, 360f) : startAngle;
    Vector3 endAngle = new Vector3(0f, 0f, orginAngleHandle.z + 360 - HANDLE_ANGLE_SCOPE * weight);

    float t = 0f;
    float duration = 0.5f;

    while (t < duration) {
      yield return new WaitForFixedUpdate();

      t += Time.fixedDeltaTime;
      float step = t / duration;

      handle.localRotation = Quaternion.Euler(Vector3.Lerp(startAngle, endAngle, step));
    }
    
    // Lerp clamps any step past 1, and this line sets the exact target once the time is up.
    handle.localRotation = Quaternion.Euler(endAngle);
  }
}
