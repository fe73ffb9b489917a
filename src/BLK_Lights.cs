/*
 * Cycles the child sprites as a chase: every 0.75 seconds the next sprite is switched on, and each
 * time the index wraps the loop changes to switching them off, so the lights fill in and then
 * empty in turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class BLK_Lights : MonoBehaviour {
    private const float BLINKING_SECONDS = 0.75f;

    private List<SpriteRenderer> sprites;
    private int currentIndex = -1;
    private bool activate = true;
    private bool isAnimating;

    private void Start() {
        this.sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
        this.sprites.ForEach(s => s.enabled = false);

        StartCoroutine(Run());
    }

    private void OnDestroy() {
        this.isAnimating = false;
        StopCoroutine("Run");
    }

    private IEnumerator Run() {
        this.isAnimating = true;
        while (this.isAnimating) {
            this.currentIndex = this.currentIndex + 1;

            // With no child sprites the count is 0, the index wraps to 0 and indexing the list
            // throws.
            if (this.currentIndex == this.sprites.Count) {
                this.currentIndex = 0;
                this.activate = !this.activate;
            }

            yield return new WaitForSeconds(BLINKING_SECONDS);
            this.sprites[this.currentIndex].enabled = this.activate;
        }
    }
}
