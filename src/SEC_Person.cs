/*
 * A person who waits in line holding the items that count as matches. init claims a free person
 * and gives them a slot index; setPosition turns the slot into a target x, and startMove walks
 * there through moveLine. Slot 6 sends the person out to the right, after which they are parked at
 * Personspawn and marked free for fill to reuse; kill parks and frees them at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SEC_Person : MonoBehaviour
{
    public Transform parent;
    /// <summary>
    /// Gap between slots; it is negative so higher slots stand further left and walking forward
    /// always means moving right, e.g. slot 2 at −400 moves to slot 1 at −200.
    /// </summary>
    private const float SPACE=-200.0f;
    public bool isInLine;
    private const float SPEED = 75;
    private Vector3 position;
    private int posCount;
    private bool goingOut;
    private bool isWalking;
    public List<SEC_Item> items = new List<SEC_Item>();
    private Vector3 moveInLineVector = new Vector3(1, 0, 0);
    private Vector3 moveVector = new Vector3(1, 0, 0);
    /// <summary>
    /// Exit target for slot 6; the walk out ends once x reaches 1000.
    /// </summary>
    private Vector3 moveOut = new Vector3(1000, 0, 0);
    public GameObject thisPerson { get; private set; }

    public void Start()
    {
        parent.position = GameObject.Find("Personspawn").transform.position;
    }

    public void init(int positionCount)
    {
        // Only a free person is claimed, so a repeated init on someone in line changes nothing.
        if (!isInLine)
        {
            isInLine = true;
            goingOut = false;
            isWalking = false;
            Animator anim = GetComponent("Animator") as Animator;
            anim.SetTrigger("return");
            anim.ResetTrigger("return");
            thisPerson = this.gameObject;
            posCount = positionCount;
            setPosition(positionCount);

            // Slots 0–2 are placed at once; slots 3 and 4 already started walking from their
            // current spot inside setPosition.
            if (positionCount <= 2)
            {
                parent.position = position;
            }
        }
    }

    public void setPosition(int positionCount)
    {
        // Slot 5 keeps the previous target; slot 6 marks the person as leaving so moveLine takes
        // the exit branch.
        if (parent != null)
        {
            switch (positionCount)
            {
                case 0:
                    position = new Vector3(positionCount * SPACE, 0, 0);
                    break;
                case 1:
                    position = new Vector3(positionCount * SPACE, 0, 0);
                    break;
                case 2:
                    position = new Vector3(positionCount * SPACE, 0, 0);
                    break;
                case 3:
                    position = new Vector3(positionCount * SPACE, 0, 0);
                    startMove();
                    break;
                case 4:
                    position = new Vector3(positionCount * SPACE, 0, 0);
                    startMove();
                    break;
                case 5:
                    break;
                case 6:
                    goingOut = true;
                    position = moveOut;
                    break;
            }
           
        }
    }

    public void decreasePosition()
    {
        posCount--;
        setPosition(posCount);
    }

    public void outOfLine()
    {
        Animator anim = GetComponent("Animator") as Animator;
        anim.ResetTrigger("walk");
        anim.SetTrigger("return");
        anim.SetTrigger("kill");
        anim.ResetTrigger("return");
        isInLine = false;
    }

    public void kill()
    {
        StopAllCoroutines();
        Animator anim = GetComponent("Animator") as Animator;
        anim.ResetTrigger("walk");
        anim.ResetTrigger("return");
        anim.SetTrigger("kill");
        parent.position = GameObject.Find("Personspawn").transform.position;
        isInLine = false;
    }

    public void startMove()
    {
        // Only one walk coroutine runs at a time; a new target set while walking is still picked
        // up, since the loop reads position each frame, and one sent out mid-walk is freed after.
        if (!isWalking)
        {
            isWalking = true;
            StartCoroutine(moveLine());
        }
    }

    private IEnumerator moveLine()
    {
        Animator anim = GetComponent("Animator") as Animator;
        if (!goingOut)
        {
            anim.SetTrigger("walk");
            // Moves only while x is below the target, so the walk stops on the first frame at or
            // past it and never moves left.
            while (parent.position.x < position.x)
            {
                parent.Translate(moveInLineVector * Time.deltaTime * SPEED);
                yield return null;
            }
            anim.SetTrigger("return");
            isWalking = false;
            yield return null;
        }
        if (goingOut)
        {
            while (parent.position.x < position.x)
            {
                parent.Translate(moveVector * Time.deltaTime * SPEED);
                yield return null;
            }
            // After leaving, the person is parked at Personspawn and outOfLine clears isInLine,
            // making them available to fill again.
            parent.position = GameObject.Find("Personspawn").transform.position;
            anim.SetTrigger("return");
            isWalking = false;
            outOfLine();
            yield return null;
        }
        yield return null;
    }
}
