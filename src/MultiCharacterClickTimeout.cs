/*
 * After any listed MultiCharacterClick fires, this turns off clicking on a set of characters for
 * timeout seconds and ignores further multi-clicks until then. Optionally, it also watches
 * animator state changes and keeps the set clickable only while every watched character is in one
 * of its named idle states. The two paths share inTimeout and wCharasNotIdle. State changes during
 * a timeout only record idleness, and the end of the timeout restores clicking only when all are
 * idle.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class MultiCharacterClickTimeout : MonoBehaviour {
    public AF2DCharacter[] characters;
    public MultiCharacterClick[] multiCharacterClicks;
    public float timeout = 5f;
    public WaitForCharacterOption waitForCharactersOption = new WaitForCharacterOption();

    /// <summary>
    /// True from the start of a timeout until its end. It blocks new timeouts and stops state
    /// changes from changing clickability.
    /// </summary>
    private bool inTimeout;

    // Use this for initialization
    void Start() {
        foreach (MultiCharacterClick click in multiCharacterClicks) {
            click.OnMultiEvent += OnMultiClickEvent;
        }
        if (waitForCharactersOption.enabled) {
            foreach (WaitForCharacter wChara in waitForCharactersOption.wCharas) {
                // Subscriptions are made only if waiting is enabled at Start. Enabling it later
                // adds none.
                wChara.chara.OnStateChangedEvent += OnWCharaStateChanged;
            }
        }
    }

    void OnMultiClickEvent() {
        if (!inTimeout) {
            StartCoroutine(TmeoutCoroutine());
        }
    }

    IEnumerator TmeoutCoroutine() {
        SetCharactersClickable(false);
        inTimeout = true;
        yield return new WaitForSeconds(timeout);
        // With waiting enabled, clickability comes back here only while all watched characters are
        // idle. Otherwise it stays off until the next watched state change.
        if (!waitForCharactersOption.enabled || !waitForCharactersOption.wCharasNotIdle) {
            SetCharactersClickable(true);
        }
        inTimeout = false;
    }

    void SetCharactersClickable(bool clickable) {
        foreach (AF2DCharacter character in characters) {
            character.SetClickability(clickable);
        }
    }

    private void OnWCharaStateChanged(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState) {
        WaitForCharacter wChara = null;
        // The loop has no break, so if a character is listed twice, its last entry is used.
        foreach (WaitForCharacter waitChara in waitForCharactersOption.wCharas) {
            if (waitChara.chara == character) {
                wChara = waitChara;
            }
        }
        bool isIdle = false;
        if (wChara != null) {
            foreach (string idleState in wChara.idleStates) {
                // Example: with idleStates ["Idle", "Wait"] and a current state of "Wait", the
                // character is marked idle.
                if (currentState.IsName(idleState)) {
                    isIdle = true;
                    break;
                }
            }
        }

        wChara.isIdle = isIdle;
        // All are idle when no watched character has isIdle false.
        bool areAllIdle = waitForCharactersOption.wCharas.Where(a => !a.isIdle).FirstOrDefault() == null;
        waitForCharactersOption.wCharasNotIdle = !areAllIdle;

        if (!inTimeout) {
            SetCharactersClickable(areAllIdle);
        }
    }

    [Serializable]
    public class WaitForCharacterOption {
        public bool enabled;
        [HideInInspector]
        public bool wCharasNotIdle;
        public List<WaitForCharacter> wCharas = new List<WaitForCharacter>();
    }

    [Serializable]
    public class WaitForCharacter {
        public AF2DCharacter chara;
        public List<string> idleStates = new List<string>();
        [HideInInspector]
        public bool isIdle = true;
    }
}
