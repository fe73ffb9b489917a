/*
 * Flickers the child sprites on each tap release. Eight times, 0.33 seconds apart, one randomly
 * chosen sprite different from the previous pick is shown alone. After that, all sprites are
 * hidden again. The sound plays on every release, even when a flicker is already running and the
 * tap starts nothing new.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(AF2DCharacter))]
public class COC_PanelLights : MonoBehaviour {
  private const float BLINKING_COUNT = 8f;
  private const float BLINKING_SECONDS = 0.33f;

  private AF2DCharacter character;
  private SpriteRenderer[] sprites;
  private SpriteRenderer currentSprite;
  private bool isBlinking;

  public string soundName;

	private void Start() {
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnClickEvent;

    sprites = GetComponentsInChildren<SpriteRenderer>();
    // Hides every child sprite so the panel starts dark.
    SwitchLight(true);
	}

  private void OnDestroy() {
    if (character != null) {
      character.OnClickEvent -= OnClickEvent;
    }
  }

  private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
    if (e != TouchEvent.UP) {
      return;
    }

    Blink();
    Singleton<SoundManager>.instance.Play(soundName);
  }

  private void SwitchLight(bool hideAll = false) {
    SpriteRenderer previousSprite = currentSprite;
    // Rerolls until the pick differs from the previous one, so consecutive steps never repeat a
    // light. The first call, when currentSprite is still null, accepts any pick.
    while (previousSprite == currentSprite) {
      currentSprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
    }
    
    // With hideAll true every renderer is disabled. The sprite just picked still becomes the one
    // the next step must avoid.
    sprites.ToList().ForEach(s => s.enabled = !hideAll && s == currentSprite);
  }

  private void Blink() {
    if (isBlinking) {
      return;
    }
    
    StartCoroutine(BlinkRoutine());
  }

  private IEnumerator BlinkRoutine() {
    isBlinking = true;

    // Eight steps at 0.33 s each come to about 2.6 seconds before the final hide.
    for (int i = 0; i < BLINKING_COUNT; i++) {
      SwitchLight();
      yield return new WaitForSeconds(BLINKING_SECONDS);
    }
    
    SwitchLight(true);
    
    isBlinking = false;
  }
}
