/*
 * Flips the light colour each time a tap is released on this character. It shows the child sprites
 * whose names contain "blue" and hides those containing "orange", or the reverse, and plays the
 * inspector-set sound. Both sprite groups are collected once in Start.
 */
using UnityEngine;
using System;
using System.Linq;

[RequireComponent(typeof(AF2DCharacter))]
public class COC_CabineLights : MonoBehaviour {
  private AF2DCharacter character;
  private SpriteRenderer[] spritesBlue;
  private SpriteRenderer[] spritesOrange;
  private bool isBlueLight;

  public string soundName;

	private void Start() {
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnClickEvent;
    
    SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
    // Matching ignores case and looks for the word anywhere in the name. A sprite whose name has
    // both words lands in both arrays; orange is applied last, so that group decides its
    // visibility.
    spritesBlue = sprites.Where(s => s.name.ToLower().Contains("blue")).ToArray();
    spritesOrange = sprites.Where(s => s.name.ToLower().Contains("orange")).ToArray();

    // Starting false means the first tap shows blue and hides orange. Until then the sprites keep
    // their authored visibility.
    isBlueLight = false;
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
    
    SwitchLight();
    Singleton<SoundManager>.instance.Play(soundName);
  }

  private void SwitchLight() {
    isBlueLight = !isBlueLight;
    spritesBlue.ToList().ForEach(s => s.enabled = isBlueLight);
    spritesOrange.ToList().ForEach(s => s.enabled = !isBlueLight);
  }
}
