/*
 * Forwards a release on the attached character to the other listed characters by setting the same
 * animator trigger on each. It then raises OnMultiEvent, which MultiCharacterClickTimeout listens
 * to. With isSingle set, only the first release does this and later ones are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AF2DCharacter))]
public class MultiCharacterClick : MonoBehaviour {
    public List<AF2DCharacter> otherCharacters;
    public string triggerName = "click";
    public bool isSingle;

    private AF2DCharacter character;

    private bool isConsumed;

    public delegate void OnMultiDelegate();
    public event OnMultiDelegate OnMultiEvent;

    // Use this for initialization
    void Start() {
        character = GetComponent<AF2DCharacter>();
        character.OnClickEvent += OnClickEvent;
    }

    void OnDestroy() {
        if (character != null) {
            character.OnClickEvent -= OnClickEvent;
        }
    }

    void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
        if (isConsumed)
            return;
        // A null list turns every click into a no-op: no trigger is set, no event is raised and
        // nothing is consumed.
        if (otherCharacters == null)
            return;
        if (e == TouchEvent.UP) {
            foreach (AF2DCharacter chara in otherCharacters) {
                chara.SetTrigger(triggerName);
            }
            if (OnMultiEvent != null) {
                OnMultiEvent();
            }
            if (isSingle) {
                isConsumed = true;
            }
        }
    }
}
