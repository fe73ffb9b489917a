/*
 * Plays idle animations on a mouse machine part. Start launches a self-restarting coroutine that,
 * while the part is not active, picks a random action id from 0 to 2 that differs from the last
 * one and fires the animator. The coroutine waits about 3.75 to 6.25 seconds between actions.
 * SetOrientation mirrors the mouse for left-facing placement and resets its animation.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MAC_Mouse : MAC_Component {
    private const float ACTION_DELAY_SECONDS = 5.0f;
    public enum Orientation { LEFT, RIGHT };
    private const string TRIGGER_ACTION = "action";
    private const string TRIGGER_ACTION_ID = "action_id";
    /// <summary>
    /// Starting at -1 lets the first pick be any of 0 to 2.
    /// </summary>
    private int currentAcionId = -1;
    public override void Start() {
        base.Start();

        StartCoroutine(Run());
    }
    public void SetOrientation(Orientation orientation) {
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        SpriteRenderer sprite = sprites.Where(s => s.name.ToLower().Contains("gearwheelband")).FirstOrDefault();

        switch (orientation) {
            case Orientation.LEFT:
                // LEFT mirrors the part by negating the x scale. RIGHT leaves the transform
                // unchanged.
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                // Moves the gear-wheel band sprite 248 units along local x. The code expects a
                // child whose name contains "gearwheelband".
                sprite.transform.localPosition = sprite.transform.localPosition - new Vector3(248,0);
                break;
        }
        
        animator.SetTrigger(TRIGGER_RESET);
    }
    private IEnumerator Run() {
        if (!isActive) {
            int random;
            // The integer Random.Range excludes its upper bound, so picks are 0, 1 or 2. Rerolling
            // on a repeat means the same action never plays twice in a row.
            do {
                random = Random.Range(0, 3);
            }
            while (random == currentAcionId);
            currentAcionId = random;

            if (animator != null) {
                animator.SetInteger(TRIGGER_ACTION_ID, random);
                animator.SetTrigger(TRIGGER_ACTION);
            }
        }
        // A delay of 5 ± 1.25 seconds.
        yield return new WaitForSeconds(Random.Range(ACTION_DELAY_SECONDS - 1.25f, ACTION_DELAY_SECONDS + 1.25f));
        // Each pass starts a fresh coroutine and then ends, so the cycle continues for as long as
        // the object runs coroutines.
        StartCoroutine(Run());
    }
}
