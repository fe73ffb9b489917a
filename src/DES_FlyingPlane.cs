/*
 * Fires the "click" trigger on this object's animator at random intervals. Each wait is 10.5 to
 * 19.5 seconds, and the trigger fires on about two thirds of the ticks. With delayOnStart, one
 * extra random wait of the same range comes before the loop begins. OnDestroy stops the chain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AF2DCharacter))]
public class DES_FlyingPlane : MonoBehaviour {
  private const float FLIGHT_DELAY_SECONDS = 15;
  
  public bool delayOnStart;

  private Animator animator;
  private SpriteRenderer[] sprites;
  private int currentSpriteIndex = -1;

	void Start () {
    animator = GetComponent<Animator>();
    sprites = GetComponentsInChildren<SpriteRenderer>();

    if (delayOnStart) {
      StartCoroutine(RundDelayed());
    } else {
      StartCoroutine(Run());
    }
	}

  private void OnDestroy() {
    StopAllCoroutines();
  }

  private void SetRandomSprite() {
    int i = currentSpriteIndex;
    
    while (i == currentSpriteIndex) {
      i = UnityEngine.Random.Range(0, sprites.Length);
    }

    // Enables only the sprite at the drawn index and hides every other child renderer.
    for (int j = sprites.Length, l = 0; l < j; l++) {
      sprites[l].enabled = l == i;
    }
  }
  
  private IEnumerator Run() {
    yield return new WaitForSeconds(UnityEngine.Random.Range(10.5f, 19.5f));
    
    // Random.value lies between 0 and 1, so a trigger fires on roughly 66% of ticks; the rest pass
    // silently.
    if (UnityEngine.Random.value < 0.66f) {
      animator.SetTrigger("click");
    }
    
    // Each run starts its successor and then ends, so only one pending wait exists at a time.
    StartCoroutine(Run());
  }

  private IEnumerator RundDelayed() {
    yield return new WaitForSeconds(UnityEngine.Random.Range(10.5f, 19.5f));

    StartCoroutine(Run());
  }
}
