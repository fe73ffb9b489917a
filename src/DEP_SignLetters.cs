/*
 * Shows one letter sprite from the inspector list at a time. Each tap release switches to a
 * different random letter and plays a sound. Start makes the first pick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class DEP_SignLetters : MonoBehaviour  {
  public List<SpriteRenderer> letterSprites;

  public string soundName;

  private int currentIndex = -1;
  private AF2DCharacter character;

  private void Start() {
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnClickEvent;

    Invalidate();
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

    Invalidate();
    Singleton<SoundManager>.instance.Play(soundName);
  }

  private void Invalidate() {
    int i = currentIndex;
    
    // Because the index starts at -1, the first pick may land on any letter. An empty list skips
    // the draw and leaves the index at -1.
    while (letterSprites.Count > 0 && i == currentIndex) {
      i = UnityEngine.Random.Range(0, letterSprites.Count);
    }

    currentIndex = i;

    SetSpriteVisibility(currentIndex);
  }

  private void SetSpriteVisibility(int index) {
    for (int i = 0; i < letterSprites.Count; i++) {
      // Exactly one renderer, the one at the chosen index, is enabled; every other letter is
      // hidden.
      letterSprites[i].GetComponent<Renderer>().enabled = i == index;
    }
  }
}
