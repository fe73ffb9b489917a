/*
 * Plays a one-shot chase on the child sprites whose names contain "_row". It starts when a tap is
 * released on one of those sprites: all of them are hidden, then re-enabled one by one in child
 * order, 0.33 seconds apart. While a chase runs, further taps start nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(AF2DCharacter))]
public class COC_MiddleLight : MonoBehaviour {
  private const float BLINKING_SECONDS = 0.33f;

  private AF2DCharacter character;
  private SpriteRenderer[] sprites;
  private bool isBlinking;

  private void Start() {
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnClickEvent;

    SpriteRenderer[] childrenSprites = GetComponentsInChildren<SpriteRenderer>();
    sprites = childrenSprites.Where(s => s.name.ToLower().Contains("_row")).ToArray();
  }

  private void OnDestroy() {
    if (character != null) {
      character.OnClickEvent -= OnClickEvent;
    }
  }

  private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
    // A release on any sprite without "_row" in its name, or with no sprite reported, is ignored.
    if (e != TouchEvent.UP || sprite == null || !sprite.name.ToLower().Contains("_row")) {
      return;
    }

    Blink();
  }

  private void Blink() {
    // The flag is set inside the coroutine, before its first yield, so a second tap in the same
    // frame is already blocked.
    if (isBlinking) {
      return;
    }

    StartCoroutine(BlinkRoutine());
  }

  private IEnumerator BlinkRoutine() {
    isBlinking = true;
    
    sprites.ToList().ForEach(s => s.enabled = false);

    int count = sprites.Length;

    // With n row sprites a chase lasts n × 0.33 s; for example, 6 sprites take about 2 seconds.
    for (int i = 0; i < count; i++) {
      yield return new WaitForSeconds(BLINKING_SECONDS);
      sprites[i].enabled = true;
    }

    isBlinking = false;
  }
}
