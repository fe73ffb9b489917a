/*
 * Turns touch input, or mouse input when isEditorMode is set, into game events. These cover
 * presses, releases and single clicks on the object under the finger, moves, swipes, repeating
 * long presses, two-finger presses, the back key and idle periods. Update runs a per-frame state
 * machine: a press records the start position, time and touched object, and holding updates
 * distances and velocity. The release then decides between a swipe and a single click. Objects are
 * picked by comparing a 3D physics raycast with a 2D raycast and keeping whichever is drawn on
 * top. After a swipe and during a simulated drag isInputEnabled is off until a timer or the drag
 * turns it back on.
 */
using System.Collections;
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    #region [ Public Fields ]
    /// <summary>
    /// Distances are in screen pixels and velocity in pixels per second; a move counts only past 2
    /// pixels from the last counted position.
    /// </summary>
    public static float TOUCH_MOVE_THRESHOLD = 2f;
    public static float TOUCH_SINGLE_CLICK_THRESHOLD = 20f;
    /// <summary>
    /// A swipe needs over 800 pixels per second in one frame and over 100 pixels from the press
    /// point.
    /// </summary>
    public static float TOUCH_SWIPE_VELOCITY_THRESHOLD = 800f;
    public static float TOUCH_SWIPE_DISTANCE_THRESHOLD = 100f;
    public static float TOUCH_SWIPE_DELAY_SECONDS = 0.3f;
    public static float TOUCH_LONG_PRESS_INTERVAL_SECONDS = 0.5f;
    public static float INACTIVITY_INTERVAL_SECONDS = 1f;
    #endregion

    #region [ Private Fields ]
    private Vector3 touchPosCurrent;
    private Vector3 touchPosStart;
    private Vector3 touchPosOld;
    private float touchPosDelta;
    private float touchPosDeltaSum;
    private float touchVelocity;
    private float touchStartTime;
    private float longPressTime;
    private bool isSingleTouch;
    private bool isMultiTouch;
    private bool isLongPressPossible;
    private bool isTouchSwipePossible;
    private int swipeDelayCount;
    private float inactivityIntervals;
    private float inactivityStart;
    
    private GameObject touchedObject;
    private GameObject touchedObjectDown;
    private GameObject raycastHitObject;
    private GameObject raycastHitObject2D;

    private RaycastHit raycastHit;
    private RaycastHit2D[] raycastHit2D;
    private int sortingOrder;
    private int sortingOrder2D;
    private int sortingOrder2DMax;

    private Camera inputCamera;
    private LayerMask layerMask;
    private bool isEditorMode;
    private bool isInputDetected;
    #endregion

    #region [ Public Methods ] 
    public delegate void OnBackPressListener();
    public delegate void OnClickListener(GameObject obj, TouchEvent e);
    public delegate void OnInactivityListener(float seconds);
    public delegate void OnLongPressListener(GameObject obj, float seconds);
    public delegate void OnMoveListener(Vector3 posDelta);
    public delegate void OnSwipeListener(Vector3 posStart, Vector3 posEnd, float velocity);

    public event OnClickListener OnClickEvent;
    public event OnClickListener OnMultiClickEvent;
    public event OnLongPressListener OnLongPressEvent;
    public event OnMoveListener OnMoveEvent;
    public event OnMoveListener OnMultiMoveEvent;
    public event OnSwipeListener OnSwipeEvent;
    public event OnBackPressListener OnBackPressedEvent;
    public event OnInactivityListener OnInactivityEvent;

    public bool isInputEnabled { get; set; }
    #endregion

    #region [ Unity Methods ]
    private void Start()
    {
        this.isEditorMode = false;
        SetInputCamera(Camera.main);
        this.isInputEnabled = true;
    }

    private void OnLevelWasLoaded(int level)
    {
        SetInputCamera(Camera.main);
    }

    private void Update()
    {
        // Cleared each frame and set by any handled input for the idle check at the end; the back
        // key takes the whole frame, so no touch is processed in a frame where it fires.
        this.isInputDetected = false;

        // Check for escape key
        if (this.isInputEnabled && Input.GetKeyDown(KeyCode.Escape) && OnBackPressedEvent != null)
        {
            this.isInputDetected = true;
            OnBackPressedEvent();
        }
        // Input enabled
        else if (this.isInputEnabled)
        {
            // User input
            if (Input.touchCount > 0 || isEditorMode)
            {
                // In touch mode only the first touch drives position, press and release; the
                // second touch matters only for the multi-touch events.
                this.isMultiTouch = Input.touchCount > 1;
                this.touchPosCurrent = isEditorMode ? Input.mousePosition : (Vector3)Input.GetTouch(0).position;

                // Multi Touch
                if (this.isMultiTouch)
                {
                    // A multi-click DOWN fires when either of the first two touches begins and UP
                    // when either ends, always with no target object.
                    if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
                    {
                        if (this.OnMultiClickEvent != null)
                        {
                            this.OnMultiClickEvent(null, TouchEvent.DOWN);
                        }
                    }
                }
                if (this.isMultiTouch)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended)
                    {
                        if (this.OnMultiClickEvent != null)
                        {
                            this.OnMultiClickEvent(null, TouchEvent.UP);
                        }
                    }
                }

                // Start Click
                if (isEditorMode ? Input.GetButtonDown("Fire1") : Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    this.isInputDetected = true;

                    this.isSingleTouch = true;
                    this.touchPosStart = touchPosCurrent;
                    this.touchStartTime = Time.time;
                    this.longPressTime = InputManager.TOUCH_LONG_PRESS_INTERVAL_SECONDS;
                    this.isLongPressPossible = true;

                    this.touchedObject = GetObjectByRaycast(this.touchPosCurrent);
                    // The pressed object is kept so the release can tell whether the finger lifted
                    // over the same object.
                    this.touchedObjectDown = this.touchedObject;
                    
                    if (OnClickEvent != null)
                    {
                        OnClickEvent(this.touchedObject, TouchEvent.DOWN);
                    }

                    this.touchPosOld = this.touchPosCurrent;
                }
                // End Click or Swipe
                else if (isEditorMode ? Input.GetButtonUp("Fire1") : Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    this.isInputDetected = true;

                    this.touchedObject = GetObjectByRaycast(this.touchPosCurrent);

                    if (OnClickEvent != null)
                    {
                        // UP carries the object only when the release hits the object that was
                        // pressed, otherwise null.
                        OnClickEvent(this.touchedObject != null && this.touchedObject == this.touchedObjectDown ? this.touchedObject : null, TouchEvent.UP);
                    }

                    // A swipe wins over a single click on the same release; input then stays off
                    // until SwipeDelay turns it back on 0.3 seconds later.
                    if(this.isTouchSwipePossible)
                    {
                        if (this.OnSwipeEvent != null)
                        {
                            this.OnSwipeEvent(this.touchPosStart, this.touchPosCurrent, this.touchVelocity);
                        }

                        // Reset input
                        this.isInputEnabled = false;
                        StartCoroutine(SwipeDelay(InputManager.TOUCH_SWIPE_DELAY_SECONDS));
                    }
                    else if (this.isSingleTouch && this.touchedObject != null)
                    {
                        // SINGLE needs the touch never to have gone over 20 pixels from its start
                        // and the release to hit the pressed object.
                        if (this.touchedObject == this.touchedObjectDown && OnClickEvent != null)
                        {
                            OnClickEvent(this.touchedObject, TouchEvent.SINGLE);
                        }
                    }

                    this.touchPosOld = touchPosCurrent;
                }
                else if (Input.GetButton("Fire1"))
                {
                    this.isInputDetected = true;

                    this.touchPosDelta = Vector2.Distance(this.touchPosCurrent, this.touchPosOld);
                    this.touchPosDeltaSum = Vector2.Distance(this.touchPosCurrent, this.touchPosStart);

                    // Moved
                    if (this.touchPosDelta > InputManager.TOUCH_MOVE_THRESHOLD)
                    {
                        // A frame moving 20 pixels in 0.016 seconds gives 1250 pixels per second,
                        // above 800; it is a swipe only if the finger is also over 100 pixels from
                        // its start.
                        this.touchVelocity = this.touchPosDelta / Time.deltaTime;

                        if(this.touchVelocity > InputManager.TOUCH_SWIPE_VELOCITY_THRESHOLD && this.touchPosDeltaSum > InputManager.TOUCH_SWIPE_DISTANCE_THRESHOLD)
                        {
                            this.isTouchSwipePossible = true;
                            // Each fast frame starts another timer; only the latest one clears the
                            // swipe flag.
                            StartCoroutine(SwipeDelay(InputManager.TOUCH_SWIPE_DELAY_SECONDS));
                        }
                            
                        if (this.OnMoveEvent != null)
                        {
                            // Move events carry the world-space offset from the press point, not
                            // the change since the last frame.
                            this.OnMoveEvent(
                                this.inputCamera.ScreenToWorldPoint(this.touchPosCurrent) -
                                this.inputCamera.ScreenToWorldPoint(this.touchPosStart)
                            );
                        }

                        if (this.isMultiTouch && OnMultiMoveEvent != null)
                        {
                            this.OnMultiMoveEvent(
                                this.inputCamera.ScreenToWorldPoint(this.touchPosCurrent) -
                                this.inputCamera.ScreenToWorldPoint(this.touchPosStart)
                            );
                        }

                        this.touchPosOld = this.touchPosCurrent;

                        // Past 20 pixels from the start, the touch can no longer become a single
                        // click or a long press.
                        if (this.touchPosDeltaSum > InputManager.TOUCH_SINGLE_CLICK_THRESHOLD)
                        {
                            this.isSingleTouch = false;
                            this.isLongPressPossible = false;
                        }
                    }
                    // Not moved, hold
                    else if (this.isLongPressPossible && (Time.time - this.touchStartTime) > this.longPressTime)
                    {
                        // Repeats while held still: after 0.5 seconds with argument 0.5, after 1.0
                        // with 1.0 and so on, as longPressTime grows by 0.5 per event; frames
                        // moving over 2 pixels skip this check.
                        if (OnLongPressEvent != null)
                        {
                            OnLongPressEvent(this.touchedObject, this.longPressTime);
                        }
                        this.longPressTime += InputManager.TOUCH_LONG_PRESS_INTERVAL_SECONDS;
                    }
                }
            }
        }

        // Inactivity
        if (this.isInputDetected || !this.isInputEnabled)
        {
            // Any handled input, including each frame the button is held, or disabled input
            // restarts the count; otherwise each full idle second reports the total idle time: 1,
            // 2, 3 seconds.
            this.inactivityIntervals = 0f;
            this.inactivityStart = Time.time;
        }
        else if (Time.time - this.inactivityStart > InputManager.INACTIVITY_INTERVAL_SECONDS)
        {
            this.inactivityIntervals++;
            this.inactivityStart = Time.time;

            if (OnInactivityEvent != null)
            {
                OnInactivityEvent(this.inactivityIntervals * InputManager.INACTIVITY_INTERVAL_SECONDS);
            }
        }
    }

    #endregion

    #region [ Private Methods ]
    IEnumerator SwipeDelay(float seconds)
    {
        // Each timer takes the next number and after its wait acts only if no newer timer started;
        // it then clears the swipe flag and turns input back on, ending the pause a swipe release
        // begins.
        int swipeDelay = ++this.swipeDelayCount;
        yield return new WaitForSeconds(seconds);

        if (swipeDelay != this.swipeDelayCount) { yield break; }

        this.isTouchSwipePossible = false;
        this.isInputEnabled = true;
    }
    #endregion

    #region [ Public Methods ]
    public void SetInputCamera(Camera camera)
    {
        // Setting the camera also resets the mask to ignore Navigation, so each scene load
        // restores that default.
        this.inputCamera = camera;
        SetIgnoreNavLayer();
    }

    public void SetIgnoreNavLayer(bool ignore = true)
    {
        // The mask leaves out the Ignore Raycast layer and, by default, the Navigation layer; the
        // bitwise NOT selects every other layer.
        int ignoreLayer = 1 << LayerMask.NameToLayer("Ignore Raycast");
        if (ignore)
        {
            ignoreLayer = (1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("Navigation"));
        }
        this.layerMask = ~ignoreLayer;
    }

    public void SimulateMouseClick(Vector3 position)
    {
        // Fires DOWN, UP and SINGLE at once on the object at that point, without the movement or
        // same-object checks of real input.
        this.touchPosCurrent = position.ToScreen();

        this.touchedObject = GetObjectByRaycast(this.touchPosCurrent);

        if (OnClickEvent != null)
        {
            OnClickEvent(this.touchedObject, TouchEvent.DOWN);
            OnClickEvent(this.touchedObject, TouchEvent.UP);
            OnClickEvent(this.touchedObject, TouchEvent.SINGLE);
        }
    }

    public void SimulateMouseDrag(Vector3 posStart, Vector3 posEnd, float seconds)
    {
        StartCoroutine(SimulateMouseDragOverTime(posStart, posEnd, seconds));
    }
    #endregion

    #region [ Touch ]

    /// <summary>
    /// Returns the front-most object at the screen point among one 3D physics hit and all 2D hits.
    /// Each is scored as sortingLayerID times 10000 plus sortingOrder, so layer 2 with order 5
    /// scores 20005 and beats layer 1 with order 50 at 10050.
    /// </summary>
    private GameObject GetObjectByRaycast(Vector3 touch)
    {
        this.raycastHitObject = null;
        this.raycastHitObject2D = null;
        this.sortingOrder2DMax = int.MinValue;

        if (Physics.Raycast(this.inputCamera.ScreenPointToRay(touch), out this.raycastHit, 2000, layerMask) && raycastHit.transform.name != string.Empty)
        {
            this.raycastHitObject = raycastHit.transform.gameObject;
        }

        // The 2D cast starts from the world point of touchPosCurrent rather than the touch
        // argument, so callers set that field first, as every caller here does.
        this.raycastHit2D = Physics2D.RaycastAll(this.inputCamera.ScreenToWorldPoint(this.touchPosCurrent), Vector3.back, 2000, layerMask);
        if (this.raycastHit2D != null && this.raycastHit2D.Length > 0)
        {
            // Only 1
            if (this.raycastHit2D.Length == 1)
            {
                // A single 2D hit is taken even without a Renderer; among several, only hits with
                // a Renderer compete, so if none has one no 2D object is chosen.
                this.raycastHitObject2D = this.raycastHit2D[0].transform.gameObject;
            }
            // More than 1
            else
            {
                foreach (RaycastHit2D hit in this.raycastHit2D)
                {
                    if (hit.collider.GetComponent<Renderer>() != null)
                    {
                        this.sortingOrder2D = (hit.collider.GetComponent<Renderer>().sortingLayerID * 10000) + hit.collider.GetComponent<Renderer>().sortingOrder;

                        if (this.sortingOrder2D > this.sortingOrder2DMax)
                        {
                            this.sortingOrder2DMax = this.sortingOrder2D;
                            this.raycastHitObject2D = hit.transform.gameObject;
                        }
                    }
                }
            }

        }
        if (this.raycastHitObject != null && this.raycastHitObject2D == null)
        {
            return this.raycastHitObject;
        }
        if (this.raycastHitObject == null && this.raycastHitObject2D != null)
        {
            return this.raycastHitObject2D;
        }
        if (this.raycastHitObject != null && this.raycastHitObject2D != null)
        {
            // The 3D against 2D comparison uses the same weight of 10000, and a missing renderer
            // scores 0. On a tie the 2D object wins.
            this.sortingOrder = this.raycastHitObject.GetComponent<Renderer>() != null ? 
                (this.raycastHitObject.GetComponent<Renderer>().sortingLayerID * 10000) + this.raycastHitObject.GetComponent<Renderer>().sortingOrder : 0;

            this.sortingOrder2D = this.raycastHitObject2D.GetComponent<Renderer>() != null ? 
                (this.raycastHitObject2D.GetComponent<Renderer>().sortingLayerID * 10000) + this.raycastHitObject2D.GetComponent<Renderer>().sortingOrder : 0;

            if (this.sortingOrder > this.sortingOrder2D)
            {
                return this.raycastHitObject;
            }
            else
            {
                return this.raycastHitObject2D;
            }
        }

        return null;
    }

    private IEnumerator SimulateMouseDragOverTime(Vector3 posStart, Vector3 posEnd, float seconds)
    {
        // Real input stays off for the whole drag, so Update cannot mix real touches into the
        // simulated events; it is turned back on at the end.
        this.isInputEnabled = false;

        this.touchPosCurrent = posStart.ToScreen();
        this.touchedObject = GetObjectByRaycast(this.touchPosCurrent);
        this.touchedObjectDown = this.touchedObject;

        if (OnClickEvent != null)
        {
            OnClickEvent(this.touchedObject, TouchEvent.DOWN);
        }

        float t = 0f;
        float duration = seconds;
        // Each physics step moves the position toward posEnd and reports the offset from posStart,
        // in the coordinates posStart and posEnd were passed in.
        while (t < duration)
        {
            yield return new WaitForFixedUpdate();
            t += Time.deltaTime;
            this.touchPosCurrent = Vector3.Lerp(posStart, posEnd, t / duration);

            if (OnMoveEvent != null)
            {
                OnMoveEvent(this.touchPosCurrent - posStart);
            }
        }
        yield return 0;

        // The release is raycast at the end position; UP carries the object only if it is the one
        // pressed at the start.
        this.touchPosCurrent = posEnd.ToScreen();
        this.touchedObject = GetObjectByRaycast(this.touchPosCurrent);

        if (OnClickEvent != null)
        {
            OnClickEvent(this.touchedObject != null && this.touchedObject == this.touchedObjectDown ? this.touchedObject : null, TouchEvent.UP);
        }

        this.isInputEnabled = true;
    }
    #endregion
}
