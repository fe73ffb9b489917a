/*
 * Makes every listed character play its "click" animation trigger once every 10 seconds for as
 * long as the coroutine chain runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeKids : MonoBehaviour {

    public List<AF2DCharacter> characters;

    private const float KIDS_DELAY_SECONDS_AVERAGE = 10;

    void OnEnable() {
        StartCoroutine(Run());
    }
    void OnDestroy() {
        StopAllCoroutines();
    }


    System.Collections.IEnumerator Run() {
        yield return new WaitForSeconds(KIDS_DELAY_SECONDS_AVERAGE);
        characters.ForEach((AF2DCharacter c) => { c.animator.SetTrigger("click"); });
        // Starts a fresh coroutine instead of looping, which repeats the wait-and-trigger cycle.
        StartCoroutine(Run());
    }
}
