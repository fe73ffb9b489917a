/*
 * Animates a vehicle's decorations while it is active: StartAnimation plays the motor sound and
 * starts, for each non-empty list, a loop that blinks lights in one of three patterns or spins
 * sprites. All loops share isAnimating, which blocks a second start; StopAnimation stops the loops
 * by name, turns the lights off, stops both sounds and clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class BLK_VehicleAnimation : MonoBehaviour {
    private const float BLINKING_SECONDS = 0.34f;
    private const float ROTATION_SPEED = 20f;

    private const int TYPE_RANDOM = 0;
    private const int TYPE_SIMULTANEOUS = 1;
    private const int TYPE_ALTERNATING = 2;

    public const string SOUND_NAME_MOTOR = "CarMotor";
    public const string SOUND_NAME_LIGHTS = "CarLights";

    public List<SpriteRenderer> spritesLightRandom = new List<SpriteRenderer>();
    public List<SpriteRenderer> spritesLightSimultaneous = new List<SpriteRenderer>();
    public List<SpriteRenderer> spritesLightAlternating = new List<SpriteRenderer>();
    public List<SpriteRenderer> spritesRotation = new List<SpriteRenderer>();

    /// <summary>
    /// Each loop checks this at the top of every pass, so clearing it also ends any loop not
    /// stopped by name.
    /// </summary>
    private bool isAnimating;

    private void Start() {
        SetAllEnabled(false);
    }

    private void OnDestroy() {
        StopCoroutine("AnimateLightsRandom");
        StopCoroutine("AnimateLightsSimultaneous");
        StopCoroutine("AnimateLightsAlternating");

        SetAllEnabled(false);
        this.isAnimating = false;
    }

    public void StartAnimation() {
        if(this.isAnimating) {
            return;
        }

        this.isAnimating = true;

        Singleton<SoundManager>.instance.Play(SOUND_NAME_MOTOR);
        // Loops start only for non-empty lists; the simultaneous and alternating loops read
        // element 0 and would throw on an empty list.
        if (this.spritesLightRandom.Count > 0) {
            StartCoroutine("AnimateLightsRandom");
        } 
        if (this.spritesLightSimultaneous.Count > 0) {
            StartCoroutine("AnimateLightsSimultaneous");
            // The lights sound is requested for both the simultaneous and the alternating list, so
            // a vehicle with both asks for it twice.
            Singleton<SoundManager>.instance.Play(SOUND_NAME_LIGHTS);
        } 
        if (this.spritesLightAlternating.Count > 0) {
            StartCoroutine("AnimateLightsAlternating");
            Singleton<SoundManager>.instance.Play(SOUND_NAME_LIGHTS);
        } 
        if (this.spritesRotation.Count > 0) {
            StartCoroutine("AnimateSpritesRotation");
        } 
    }

    public void StopAnimation() {
        Singleton<SoundManager>.instance.Stop(SOUND_NAME_MOTOR);
        Singleton<SoundManager>.instance.Stop(SOUND_NAME_LIGHTS);

        // The loops are started by name so these calls stop them, and a quick restart does not
        // leave the old ones running beside the new.
        StopCoroutine("AnimateLightsRandom");
        StopCoroutine("AnimateLightsSimultaneous");
        StopCoroutine("AnimateLightsAlternating");
        StopCoroutine("AnimateSpritesRotation");

        SetAllEnabled(false);
        this.isAnimating = false;
    }

    /// <summary>
    /// Only the three light lists are touched; rotation sprites keep the angle they had when
    /// stopped.
    /// </summary>
    private void SetAllEnabled(bool enabled) {
        this.spritesLightRandom.ForEach(l => l.enabled = enabled);
        this.spritesLightSimultaneous.ForEach(l => l.enabled = enabled);
        this.spritesLightAlternating.ForEach(l => l.enabled = enabled);
    }

    private void SwitchLight(List<SpriteRenderer> lights, int type) {
        switch (type) {
            case TYPE_RANDOM:
                // With no light on, index is -1 and any new index is accepted; a single light that
                // is on stays on.
                var index = lights.IndexOf(lights.Where(l => l.enabled).FirstOrDefault());
                var newIndex = index;
                while(newIndex == index && (index == -1 || lights.Count > 1)) {
                    newIndex = UnityEngine.Random.Range(0, lights.Count);
                }

                if(index != -1) {
                    lights[index].enabled = false;
                }

                lights[newIndex].enabled = true;
                break;
            case TYPE_SIMULTANEOUS:
                // The first light's state decides for all: every light is set to its opposite, so
                // lights that start mixed fall into step after one tick.
                var enabled = lights[0].enabled;
                lights.ForEach(l => l.enabled = !enabled);
                break;
            case TYPE_ALTERNATING:
                // Each light flips its own state, so the pattern depends on the starting mix set
                // up in AnimateLightsAlternating.
                lights.ForEach(l => l.enabled = !l.enabled);
                break;
            default:
                break;
        }
    }

    private IEnumerator AnimateLightsRandom() {
        while (this.isAnimating) {
            SwitchLight(this.spritesLightRandom, TYPE_RANDOM);

            yield return new WaitForSeconds(BLINKING_SECONDS);
        }
    }

    private IEnumerator AnimateLightsSimultaneous() {
        while (this.isAnimating) {
            SwitchLight(this.spritesLightSimultaneous, TYPE_SIMULTANEOUS);

            yield return new WaitForSeconds(BLINKING_SECONDS);
        }
    }

    private IEnumerator AnimateLightsAlternating() {
        // Flipping only the first light puts it opposite the others; each pass then flips them
        // all, so the two groups swap every 0.34 seconds.
        this.spritesLightAlternating[0].enabled = !this.spritesLightAlternating[0].enabled;

        while (this.isAnimating) {
            SwitchLight(this.spritesLightAlternating, TYPE_ALTERNATING);

            yield return new WaitForSeconds(BLINKING_SECONDS);
        }
    }

    /// <summary>
    /// Odd-indexed sprites use the angle counting up from 0 and even-indexed ones the angle
    /// counting down from 360, 20 degrees per step, so neighbours turn opposite ways. Each step
    /// waits for a physics update, so the speed follows the fixed timestep rather than the frame
    /// rate.
    /// </summary>
    private IEnumerator AnimateSpritesRotation() {
        var angleClockwise = 0f;
        var angleCounterClockwise = 360f;
        var count = this.spritesRotation.Count;
        while(this.isAnimating) {
            for (int i = 0; i < count; i++) {
                this.spritesRotation[i].transform.localRotation = Quaternion.Euler(new Vector3(0,0,i % 2 == 1 ? angleClockwise : angleCounterClockwise));
            }

            angleClockwise = angleClockwise + ROTATION_SPEED;
            // The up-count wraps only after passing 360, giving 340, 360, 0; the down-count gives
            // 20, 0, 360, each repeating one facing at the wrap.
            angleClockwise = angleClockwise > 360f ? 0 : angleClockwise;

            angleCounterClockwise = angleCounterClockwise - ROTATION_SPEED;
            angleCounterClockwise = angleCounterClockwise < 0f ? 360f : angleCounterClockwise;

            yield return new WaitForFixedUpdate();
        }
    }
}
