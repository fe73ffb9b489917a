/*
 * Drives automatic test clicks. An on-screen toggle turns it on. A coroutine that restarts itself
 * then waits 1.125 to 1.875 seconds, picks a random clickable character not tagged GUI, and
 * simulates a mouse click at that character's first enabled BoxCollider2D. Characters are
 * collected once in Start, so ones created later are never picked.
 */
using System.Linq;
using System.Collections;
using UnityEngine;

public class Monkey : MonoBehaviour {
    private const float DELAY_SECONDS = 1.5f;

    private Vector2 guiButtonSize;

    private AF2DCharacter[] characters;

    private AF2DCharacter nextCharacter;

    private bool isEnabled;

    void Start() {
        // The button is 100 by 50 units scaled by screen density, placed 10 pixels in from the
        // bottom-right corner.
        guiButtonSize = new Vector2(Singleton<ScreenManager>.instance.screenDensity * 100f, Singleton<ScreenManager>.instance.screenDensity * 50f);
        characters = FindObjectsOfType<AF2DCharacter>();
        StartCoroutine(Run());
    }

    void OnGUI() {
        GUI.color = isEnabled ? Color.green : Color.white;
        if (GUI.Button(new Rect(Screen.width - guiButtonSize.x - 10, Screen.height - guiButtonSize.y - 10, guiButtonSize.x, guiButtonSize.y), "Monkey: " + ((isEnabled) ? "On" : "Off"))) {
            isEnabled = !isEnabled;
        }
    }

    void OnDestroy() {
        isEnabled = false;
        StopAllCoroutines();
    }

    private Vector3 GetClickableChildPosition(AF2DCharacter character) {
        Vector3 pos = Vector3.zero;
        BoxCollider2D[] colliders = character.GetComponentsInChildren<BoxCollider2D>();
        try {
            // If no collider is enabled, FirstOrDefault gives null and the property access throws.
            // The exception is logged and the origin is returned instead.
            pos = colliders.Where(c => c.enabled).FirstOrDefault().transform.position;
        } catch (System.Exception e) {
            Debug.LogError(string.Empty + e);
        }
        return pos;
    }

    private IEnumerator Run() {
        yield return new WaitForSeconds(Random.Range(DELAY_SECONDS * 0.75f, DELAY_SECONDS * 1.25f));
        // Picks only while some character can be clicked, so the search below ends.
        if (isEnabled && characters.Any(c => c != null && c.isClickable && c.tag != "GUI")) {
            // Null slots and characters that are not clickable fail this check and are redrawn.
            while(nextCharacter == null || !nextCharacter.isClickable || nextCharacter.tag == "GUI") {
                nextCharacter = characters[Random.Range(0, characters.Length)];
            }
            Singleton<InputManager>.instance.SimulateMouseClick(GetClickableChildPosition(nextCharacter));
            nextCharacter = null;
        }
        
        // The coroutine restarts itself instead of looping, so the random delay and the check
        // repeat until OnDestroy stops all coroutines.
        StartCoroutine(Run());
    }
}
