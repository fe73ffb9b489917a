/*
 * Makes the hint sprite flash: Blink starts one toggling loop at a time, and requests made while
 * it runs are ignored.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class BLK_HintArrow : MonoBehaviour {
    private const float BLINKING_SECONDS = 0.45f;

    private SpriteRenderer sprite;
    private bool isBlinking;

    private void Start() {
        this.sprite = GetComponentInChildren<SpriteRenderer>();
    }

    private void OnDestroy() {
        this.isBlinking = false;
        StopCoroutine("Run");
    }

    public void Blink(float seconds) {
        if (!this.isBlinking) {
            StartCoroutine(Run(seconds));
        }
    }

    /// <summary>
    /// The sprite flips every 0.45 seconds until the summed waits reach seconds, so Blink(3)
    /// toggles 7 times over about 3.15 seconds; it always ends hidden.
    /// </summary>
    private IEnumerator Run(float seconds) {
        isBlinking = true;

        var duration = 0f;
        while (duration < seconds) {
            this.sprite.enabled = !this.sprite.enabled;
            yield return new WaitForSeconds(BLINKING_SECONDS);
            duration += BLINKING_SECONDS;
        }

        this.sprite.enabled = false;
        isBlinking = false;
    }
}
