/*
 * Controls a bag's open and closed look. Start gathers the child sprites whose names contain
 * "open" or "closed" and the child sprite group named "bag", then starts closed. Invalidate shows
 * only the set that matches state. Open lifts the bag's sorting order and plays a bobble
 * animation. Close drops the order and plays a twist on success.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class PYB_Bag : MonoBehaviour {
    public enum State { OPEN, CLOSED }
    public State state { get; private set; }

    private const int Z_ORDER_OFFSET = 100;

    private AnimationManager AM;
    private List<SpriteRenderer> spritesOpen;
    private List<SpriteRenderer> spritesClosed;
    private Transform bagGroup;

    private void Start() {
        AM = FindObjectOfType<AnimationManager>();

        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        spritesOpen = sprites.Where(s => s.transform.name.ToLower().Contains("open")).ToList();
        spritesClosed = sprites.Where(s => s.transform.name.ToLower().Contains("closed")).ToList();
        // Requires a child sprite group named "bag" (any case); without one, FirstOrDefault
        // returns null and reading transform throws.
        bagGroup = GetComponentsInChildren<AF2DSpriteGroup>().Where(g => g.transform.name.ToLower().Equals("bag")).FirstOrDefault().transform;

        state = State.CLOSED;
        Invalidate();
    }
    private void Invalidate() {
        spritesOpen.ForEach(s => { s.enabled = state == State.OPEN; });
        spritesClosed.ForEach(s => { s.enabled = state == State.CLOSED; });
    }
    public void Open() {
        // Sorting order +100 while open and -100 after closing puts the bag above, then below,
        // neighbouring sprites.
        bagGroup.transform.SetSortingOrder(Z_ORDER_OFFSET);

        state = State.OPEN;
        Invalidate();
        AM.Play(bagGroup, "PYB_bobble");
    }
    public void Close(bool success) {
        state = State.CLOSED;
        Invalidate();

        if (success) {
            Twist();
        }

        bagGroup.transform.SetSortingOrder(-Z_ORDER_OFFSET);
    }
    public void Shake() {
        AM.Play(bagGroup, "PYB_shake");
    }
    public void Twist() {
        AM.Play(bagGroup, "PYB_twist");
    }
}
