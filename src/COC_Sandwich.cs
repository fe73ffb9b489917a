/*
 * Eats a sandwich one bite per tap release. Each release hides the next child sprite named with
 * "_sandwich" and plays the first sound. The last bite instead fires the "desk" trigger and plays
 * the second sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(AF2DCharacter))]
public class COC_Sandwich : MonoBehaviour {
  private const string TRIGGER_DESK = "desk";

  private AF2DCharacter character;
  private List<SpriteRenderer> sprites;
  private int currentIndex;

	private void Start() {
    character = GetComponent<AF2DCharacter>();
    character.OnClickEvent += OnClickEvent;

    sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
    sprites = sprites.Where(s => s.transform.name.ToLower().Contains("_sandwich")).ToList();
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

    // With 4 sandwich sprites, the taps at indices 0, 1 and 2 hide sprites 0 to 2, and the fourth
    // tap fires the trigger. currentIndex only grows, so every later tap also takes the trigger
    // branch.
    if (currentIndex < sprites.Count - 1) {
      sprites[currentIndex].enabled = false;
      Singleton<SoundManager>.instance.Play("DeskWithSandwich_01");
    
    } else {
      this.character.SetTrigger(TRIGGER_DESK);
      Singleton<SoundManager>.instance.Play("DeskWithSandwich_02");
    }
    
    currentIndex++;
  }
}
