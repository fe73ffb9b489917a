/*
 * Moves a chosen main sprite to a fixed local position and shifts every other child sprite by the
 * same offset, so the group keeps its layout. The child list is built on the first FixPosition
 * call and reused after that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class BLK_FixPosition : MonoBehaviour {
    public SpriteRenderer mainSprite;
    public Vector3 newPosition = Vector3.zero;
    private List<SpriteRenderer> sprites;

    // Use this for initialization
    void Start() {

    }

    private void Init() {
        sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
        // GetComponentsInChildren also returns this object's own renderers. Removing mainSprite
        // keeps it from being shifted a second time.
        sprites.Remove(mainSprite);
    }

    public void FixPosition() {
        if (mainSprite == null) {
            Debug.LogError("MainSprite not found!");
            return;
        }
        if (sprites == null) {
            Init();
        }
        // Example: with the main sprite at (1,0,0) and newPosition at (3,2,0), every other sprite
        // moves by (2,2,0).
        Vector3 posOffset = newPosition - mainSprite.transform.localPosition;
        mainSprite.transform.localPosition = newPosition;
        sprites.ForEach(s => {
            s.transform.localPosition += posOffset;
        });
    }
}
