/*
 * Works like the single sign but with two lists. Each tap release shows one randomly chosen letter
 * and one randomly chosen arrow, hides the rest of both lists, and plays a sound. Start makes the
 * first picks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class DEP_SignLettersArrow : MonoBehaviour  {
  public List<SpriteRenderer> letterSprites;
  public List<SpriteRenderer> arrowSprites;

  public string soundName;

  private int currentLetterIndex = -1;
  private int currentArrowIndex = -1;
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
    int letterIndex = currentLetterIndex;
    int arrowIndex = currentArrowIndex;
    
    // Both indices are redrawn together until both differ from the current ones, so each tap
    // changes the letter and the arrow at once. For example, a draw of a new letter with the same
    // arrow is rejected and both are drawn again. If either list is empty, no draw happens. The
    // indices keep their values, so at start both stay at -1 and everything is hidden.
    while (letterSprites.Count > 0 && arrowSprites.Count > 0 && (letterIndex == currentLetterIndex || arrowIndex == currentArrowIndex)) {
      letterIndex = UnityEngine.Random.Range(0, letterSprites.Count);
      arrowIndex = UnityEngine.Random.Range(0, arrowSprites.Count);
    }

    currentLetterIndex = letterIndex;
    currentArrowIndex = arrowIndex;

    SetSpriteVisibility(currentLetterIndex, currentArrowIndex);
  }

  private void SetSpriteVisibility(int letterIndex, int arrowIndex) {
    for (int i = 0; i < letterSprites.Count; i++) {
      letterSprites[i].GetComponent<Renderer>().enabled = i == letterIndex;
    }

    for (int i = 0; i < arrowSprites.Count; i++) {
      arrowSprites[i].GetComponent<Renderer>().enabled = i == arrowIndex;
    }
  }
}
