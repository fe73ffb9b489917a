/*
 * A draggable belt item. Init places the item, or its parent transform when one is set, at the
 * "spawn" object, subscribes it to InputManager touch and move events, and starts Moving, which
 * carries it toward the vanishpoint over speed seconds unless it is being held. A DOWN touch on an
 * object whose name, cut at its first underscore, equals this item's name starts a drag; an UP
 * within 200 units of posTarget snaps the item there and reports it to SEC_Game.OnTargetDrop, and
 * otherwise the item returns to its belt point. kill unsubscribes the handlers, stops the
 * coroutines and parks the item at the vanishpoint.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AF2DCharacter))]
public class SEC_Item : MonoBehaviour
{
    private AF2DCharacter character;
    /// <summary>
    /// When set, every move, snap and park is applied to this transform instead of to the item's
    /// own.
    /// </summary>
    public Transform parent;
    /// <summary>
    /// posOrigin is the item's current belt point, updated by Moving even while the item is held;
    /// posStart is where a drag began; posTarget is the drop point.
    /// </summary>
    public Vector3 posOrigin, posStart, posTarget, endPos;
    private Vector3 spawnPos;
    private bool isDragable { get; set; }
    public bool isOnTheBelt;
    private bool isDragMode;
    public bool isOnTarget { get; private set; }
    public float speed = 5;
    private string nameString;
    private const float RANDOM_ANIMATION_DELAY_SECONDS = 3.0f;
    /// <summary>
    /// Largest distance from posTarget, measured in x and y only, at which a release still counts
    /// as a drop on the target.
    /// </summary>
    private const float TARGET_DISTANCE_THRESHOLD = 200.0f;
    private SEC_Game mother;

    public void Start()
    {
        character = GetComponent<AF2DCharacter>();
        if (parent != null)
        {
            parent.position = GameObject.Find("Animatedspawn").transform.position;
        }
        // spawnPos is read once here and is where Moving interpolates from.
        spawnPos = GameObject.Find("spawn").transform.position;
    }

    public void OnDestroy()
    {
        if (Singleton<InputManager>.instance != null)
        {
            Singleton<InputManager>.instance.OnClickEvent -= this.SECOnButtonClickEvent;
            Singleton<InputManager>.instance.OnMoveEvent -= this.SECOnItemMoveEvent;
        }
    }

    public void Init()
    {
        isOnTheBelt = true;
        mother = FindObjectOfType<SEC_Game>();
        isOnTarget = false;
        // Every item on the belt hears every touch; the name check in SECOnButtonClickEvent picks
        // out the one that was touched.
        Singleton<InputManager>.instance.OnClickEvent += SECOnButtonClickEvent;
        Singleton<InputManager>.instance.OnMoveEvent += SECOnItemMoveEvent;
        if (parent != null)
        {
            parent.position = GameObject.Find("spawn").transform.position;
        }
        else
        {
            this.gameObject.transform.position = GameObject.Find("spawn").transform.position;
        }


        if (parent != null)
        {
            posOrigin = parent.position;
        }
        else
        {
            posOrigin = this.gameObject.transform.position;
        }
        posTarget = new Vector3(50, 0, 0);
        endPos = GameObject.Find("vanishpoint").transform.position;
        isDragable = true;
        
        StartCoroutine(Moving());
        if (parent != null && character.animator.runtimeAnimatorController != null)
        {
            StartCoroutine(RandomAnimation());
        }
    }

    public void kill()
    {
        if (Singleton<InputManager>.instance != null)
        {
            Singleton<InputManager>.instance.OnClickEvent -= SECOnButtonClickEvent;
            Singleton<InputManager>.instance.OnMoveEvent -= SECOnItemMoveEvent;
        }
        StopAllCoroutines();
        if (parent != null)
        {
            parent.position = GameObject.Find("vanishpoint").transform.position;
        }
        else
        {
            this.transform.position = GameObject.Find("vanishpoint").transform.position;
        }
        isOnTheBelt = false;
    }

    private void SECOnButtonClickEvent(GameObject obj, TouchEvent e)
    {
        if (!isDragable)
        {
            return;
        }
        // Must run before isDragMode is recomputed at the end, which sets it false for any event
        // other than DOWN.
        if ((isDragMode) && (e == TouchEvent.UP))
        {
            if (parent != null)
            {
                // Too far from the target sends the item back to its moving belt point; close
                // enough snaps it onto posTarget and hands it to the game, which keeps it or
                // rejects it.
                if (Vector2.Distance(parent.position, posTarget) > TARGET_DISTANCE_THRESHOLD)
                {
                    parent.position = posOrigin;
                }
                else
                {
                    parent.position = posTarget;
                    mother.OnTargetDrop(this);
                }
            }
            else
            {
                if (Vector2.Distance(this.gameObject.transform.position, posTarget) > TARGET_DISTANCE_THRESHOLD)
                {
                    this.gameObject.transform.position = posOrigin;
                }
                else
                {
                    this.gameObject.transform.position = posTarget;
                    mother.OnTargetDrop(this);
                }
            }
            isDragMode = false;
            SetLayerOrder(Vector3.down);
        }
        
        // An object named "Box_2" gives "Box", which must equal this item's own name to start a
        // drag; when obj is null, nameString keeps its last value, but the check below still
        // fails.
        if(obj != null){
            if(obj.name.Contains("_")){
                nameString = obj.name.Substring(0, obj.name.IndexOf("_"));
            }else{
                nameString = obj.name;
            }
        }
        
        isDragMode = ((obj != null) && (nameString == this.transform.name)) && (e == TouchEvent.DOWN);
        if (isDragMode)
        {//set draggable ONLY for the deep layer
            //holds only true/deepest layer item
            if (parent != null)
            {
                // z is dropped so drag deltas move the item in the plane.
                posStart = new Vector3(parent.position.x, parent.position.y, 0);
            }
            else
            {
                posStart = new Vector3(this.transform.position.x, this.transform.position.y, 0);
            }
            SetLayerOrder(Vector3.up);
        }
    }

    /// <summary>
    /// While held, the position is the press point plus posDelta, and Moving stops overwriting it.
    /// </summary>
    private void SECOnItemMoveEvent(Vector3 posDelta)
    {
        if (!isDragable)
        {
            return;
        }
        if (isDragMode)
        {
            if (parent != null)
            {
                parent.position = posStart + posDelta;
            }
            else
            {
                this.transform.position = posStart + posDelta;
            }
        }
    }

    private void SetLayerOrder(Vector3 order)
    {
        // Adds 200 on pick-up and subtracts 200 on release for all child sprites, so the held item
        // draws above the others and paired calls restore the order.
        SpriteRenderer[] renderer = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderer)
        {
            r.sortingOrder += order == Vector3.up ? 200 : -200;
        }
    }

    public void SnapBack()
    {
        if (parent != null)
        {
            parent.position = posOrigin;
        }
        else
        {
            this.gameObject.transform.position = posOrigin;
        }
    }


    /// <summary>
    /// speed is the duration in seconds: at speed 13 and a 0.02 s fixed step, the loop runs 650
    /// steps. Vector3.Lerp clamps, so after the loop posOrigin equals endPos and the item is
    /// retired.
    /// </summary>
    private IEnumerator Moving()
    {
        float t = 0.0f;
        // speed is captured once, so a SetParams change applies from the next run.
        var duration = speed;
        while (t < duration)
        {
            yield return new WaitForFixedUpdate();
            t += Time.fixedDeltaTime;
            float i = t / duration;
            posOrigin = Vector3.Lerp(spawnPos, endPos, i);
            if (!isDragMode)
            {
                if (parent != null)
                {
                    parent.position = posOrigin;
                }
                else
                {
                    transform.position = posOrigin;
                }
            }
        }
        if (posOrigin.x >= endPos.x)
        {
            // An item still held is let go, as kill removes the handlers that would see the release.
            if (isDragMode)
            {
                isDragMode = false;
                SetLayerOrder(Vector3.down);
            }
            mother.DeleteFromBelt(this.name);
            isOnTheBelt = false;
            kill();
        }
    }

    private IEnumerator RandomAnimation()
    {
        // Fires the "click" trigger every 2.25 to 3.75 seconds and reschedules itself; the
        // StopAllCoroutines in kill ends the chain.
        yield return new WaitForSeconds(Random.Range(RANDOM_ANIMATION_DELAY_SECONDS - 0.75f, RANDOM_ANIMATION_DELAY_SECONDS + 0.75f));
        character.animator.SetTrigger("click");
        StartCoroutine(RandomAnimation());
    }

}
