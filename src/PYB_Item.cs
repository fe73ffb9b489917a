/*
 * Drives one item. It bobbles in the panel and moves left as the queue advances. Once it is the
 * current item, the player can press it and drag left to stretch the slingshot. Releasing throws
 * it along an arc, and how far it was pulled picks the bag it lands on. The result goes to
 * PYB_Game.OnItemThrown, directly on a hit or after a fall-away animation on a miss. Every item
 * listens to the shared input events, so each handler first checks that this item is the one being
 * dragged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PYB_Item : MonoBehaviour
{
   public const float MOVE_UP_DURATION_SECONDS = 0.5f;
   public const float THROW_DURATION_SECONDS_PER_BAG = 0.1f;
   /// <summary>
   /// Leftward drag, in world units, that gives full stretch.
   /// </summary>
   public const int STRETCH_DISTANCE_MAX = 100;

   private PYB_Game mother;
   private AnimationManager AM;

   private SpriteRenderer spriteRenderer;

   private Vector3 posStretchStart;
   private Vector3 posStretchEnd;
   private Vector3 scaleStretchStart;
   private Vector3 scaleStretchEnd;

   private float stretchDistance;
   /// <summary>
   /// Fraction of full stretch, 0 to 1; it also decides the target bag.
   /// </summary>
   private float stretching;

   private bool isThrown;
   private bool isDragMode;

   public int index { get; private set; }
   public int type { get; private set; }

   private void Start()
   {
      mother = FindObjectOfType<PYB_Game>();

      InputManager.instance.OnClickEvent += OnClickEvent;
      InputManager.instance.OnMoveEvent += OnMoveEvent;
   }

   private void OnDestroy()
   {
      if (InputManager.instance != null)
      {
         InputManager.instance.OnClickEvent -= OnClickEvent;
         InputManager.instance.OnMoveEvent -= OnMoveEvent;
      }
   }


   // INTERFACE METHODS
   public void Init(int index, int type, bool showOnStart)
   {
      // Init runs straight after AddComponent, before Start, so mother may not be set yet.
      if (mother == null)
      {
         mother = FindObjectOfType<PYB_Game>();
      }

      AM = FindObjectOfType<AnimationManager>();

      this.index = index;
      this.type = type;

      this.spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
      this.spriteRenderer.sprite = mother.spriteItems[type];
      this.spriteRenderer.sortingLayerName = "Main";
      this.spriteRenderer.sortingOrder = 2;
      GetComponent<Renderer>().enabled = showOnStart;

      if (showOnStart)
      {
         AM.Play(this.transform, "PYB_bobble", true);
      }
   }

   // EVENTS
   private void OnClickEvent(GameObject obj, TouchEvent e)
   {
      if (isThrown)
      {
         return;
      }

      // A release throws only if the press began on this item and it was pulled at least a little;
      // a tap without dragging throws nothing.
      if (isDragMode && e == TouchEvent.UP && stretching > 0f)
      {
         Throw(stretching);
      }

      // Drag mode starts only on a press whose hit object carries this item's name, and any other
      // event ends it.
      isDragMode = obj != null && obj.name == transform.name && e == TouchEvent.DOWN;

      if (isDragMode)
      {
         mother.slingshot.StartBlinking();

         posStretchStart = transform.position;
         // At full stretch the item moves 100 left and 25 down and shrinks to 75%.
         posStretchEnd = posStretchStart - new Vector3(PYB_Item.STRETCH_DISTANCE_MAX, 25f, 0f);

         scaleStretchStart = transform.localScale;
         scaleStretchEnd = Vector3.Scale(scaleStretchStart, new Vector3(0.75f, 0.75f, 1f));
      }
   }
   private void OnMoveEvent(Vector3 posDelta)
   {
      if (isThrown || !isDragMode)
      {
         return;
      }

      // Only leftward movement counts, capped at STRETCH_DISTANCE_MAX: an x of -60 gives
      // stretching 0.6, +30 gives 0, and -150 gives 1.
      stretchDistance = posDelta.x < 0f ? Mathf.Abs(posDelta.x) : 0f;
      stretchDistance = stretchDistance < PYB_Item.STRETCH_DISTANCE_MAX ? stretchDistance : PYB_Item.STRETCH_DISTANCE_MAX;
      stretching = stretchDistance / PYB_Item.STRETCH_DISTANCE_MAX;
      mother.slingshot.Stretch(stretching);

      transform.position = Vector3.Lerp(posStretchStart, posStretchEnd, stretching);
      transform.localScale = Vector3.Lerp(scaleStretchStart, scaleStretchEnd, stretching);
   }

   public void Throw(float stretching)
   {
      mother.slingshot.StopBlinking();
      mother.slingshot.Shoot();
      StartCoroutine(ThrowRoutine(stretching));
   }

   public void MoveUp(bool enableRenderer = false)
   {
      this.index--;
      // The item is revealed once its index drops below the panel limit.
      StartCoroutine(MoveUpRoutine(index < PYB_Game.NUMBER_OF_PANEL_ITEMS_MAX));
   }

   // PRIVATE
   private IEnumerator ThrowRoutine(float stretching)
   {
      isThrown = true;
      mother.blockInput = true;

      yield return null;


      // Maps stretch to a bag: with 5 bags, stretching 0.6 gives Round(2.4) = 2. Mathf.Round sends
      // exact halves to the even integer.
      int index = (int)Mathf.Round((mother.numberOfBags - 1) * stretching);

      Vector3 posStart = this.transform.position;
      Vector3 posEnd = mother.bagStackPositions[index] - new Vector3(0f, 100f, 0f);

      float rotateDirection = UnityEngine.Random.value < 0.5f ? 1 : -1;

      float t = 0f;
      // Farther bags take longer: 1 s plus 0.1 s per bag index.
      float duration = THROW_DURATION_SECONDS_PER_BAG * index + 1f;
      while (t < duration)
      {
         yield return new WaitForFixedUpdate();
         t += Time.fixedDeltaTime;

         float p = t / duration;

         // A straight line plus a sine arc peaking mid-flight at 75 * (index + 2), for example 150
         // for bag 0.
         this.transform.position = Vector3.Lerp(posStart, posEnd, p) + new Vector3(0f, Mathf.Sin(Mathf.PI * p) * 75f * (index + 2), 0f);
         // (index + 2) / 2 is integer division, so bags 0 and 1 get one full turn, bags 2 and 3
         // two, and bag 4 three.
         this.transform.localRotation = Quaternion.AngleAxis(rotateDirection * 360f * p * ((index + 2) / 2), Vector3.forward);
      }

      // The last step can overshoot p = 1, so the position is snapped to the end.
      this.transform.position = posEnd;

      isThrown = false;
      mother.blockInput = false;

      if (index == mother.currentBagIndex)
      {
         mother.OnItemThrown(true, index);
      }
      else
      {
         StartCoroutine(MissRoutine(index, rotateDirection));
      }
   }

   private IEnumerator MissRoutine(int index, float rotateDirection)
   {
      bool islayerOrderSet = false;

      isThrown = true;
      mother.blockInput = true;

      Vector3 posStart = this.transform.position;
      Vector3 posEnd = posStart + new Vector3(200f, -100f, 0f);

      float t = 0f;
      float duration = THROW_DURATION_SECONDS_PER_BAG * index + 1f;
      while (t < duration)
      {
         yield return new WaitForFixedUpdate();
         t += Time.fixedDeltaTime;

         float p = t / duration;

         // Halfway through the fall, the item switches to a low sorting order so it drops behind
         // the scene.
         if (!islayerOrderSet && p > 0.5f)
         {
            spriteRenderer.sortingLayerID = 0;
            spriteRenderer.sortingOrder = -35;
            islayerOrderSet = true;
         }

         this.transform.position = Vector3.Lerp(posStart, posEnd, p) + new Vector3(0f, Mathf.Sin(Mathf.PI * p) * 65f * (index + 2), 0f);
         this.transform.localRotation = Quaternion.AngleAxis(rotateDirection * 360f * p, Vector3.forward);
      }

      this.transform.position = posEnd;

      isThrown = false;
      mother.blockInput = false;

      // Reports the bag the item landed near, which PYB_Game shakes.
      mother.OnItemThrown(false, index);
   }

   private IEnumerator MoveUpRoutine(bool enableRenderer)
   {
      Vector3 posStart = this.transform.position;
      // Jumps one slot left in a single step rather than tweening.
      Vector3 posEnd = new Vector3(posStart.x - PYB_Game.ITEM_SHIFT_X, posStart.y, posStart.z);

      this.transform.position = posEnd;
      if (enableRenderer)
      {
         GetComponent<Renderer>().enabled = true;
      }

      yield return null;
   }


}
