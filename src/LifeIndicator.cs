/*
 * Shows one life slot as either a full or an empty child sprite and plays animator triggers for
 * losing or gaining it. Start finds the two sprites by "full" or "empty" in their names. SetIsFull
 * plays the lose animation only when the slot goes from full to empty, then redraws.
 */
using UnityEngine;
using System;
using System.Linq;

public class LifeIndicator : MonoBehaviour {

    private SpriteRenderer spriteFull;
    private SpriteRenderer spriteEmpty;

    /// <summary>
    /// Starts true, so the first Invalidate in Start shows the full sprite.
    /// </summary>
    private bool isFull = true;

    private Animator animator;

    private const string TRIGGER_NEW = "new";
    private const string TRIGGER_LOSE = "lose";

	// Use this for initialization
	void Start () {
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();

        spriteFull = sprites.Where(r => r.name.ToLower().Contains("full")).FirstOrDefault();
        spriteEmpty = sprites.Where(r => r.name.ToLower().Contains("empty")).FirstOrDefault();
        animator = GetComponent<Animator>();

        Invalidate();
	}

    public void Invalidate() {
        spriteFull.enabled = isFull;
        spriteEmpty.enabled = !isFull;
    }
	
    public void SetIsFull(bool isFull) {
        if (this.isFull && !isFull) {
            PlayLose();
        }
        this.isFull = isFull;
        Invalidate();
    }

    public void PlayLose() {
        animator.SetTrigger(TRIGGER_LOSE);
    }

    public void PlayNew() {
        animator.SetTrigger(TRIGGER_NEW);
    }
}
