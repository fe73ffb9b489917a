/*
 * Plays the stewardess's reactions through AF2DCharacter animator triggers. PYB_Game calls
 * Success, Fail and Inactivity, and a self-restarting coroutine fires a blink trigger at random
 * intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(AF2DCharacter))]
public class PYB_Stewardess : MonoBehaviour
{
   private const float BLINK_DELAY_SECONDS = 6f;

   private const string STATE_IDLE = "GroundStaffWoman1_idle";
   private const string STATE_GREET = "GroundStaffWoman1_greet";
   private const string STATE_INACTIVITY = "GroundStaffWoman1_inactivity";

   private const string TRIGGER_INACTIVITY = "inactivity";
   private const string TRIGGER_GREET = "click";
   private const string TRIGGER_BLINK = "blink";
   private const string TRIGGER_SUCCESS = "success";
   private const string TRIGGER_FAIL = "fail";

   private const string INT_RANDOM = "random";

   private AF2DCharacter character;

   public SpriteRenderer spriteHand;

   private void Start()
   {
      character = GetComponent<AF2DCharacter>();
      StartCoroutine(Blink());
   }

   private void OnDestroy()
   {
      // Stops the blink chain, which would otherwise keep restarting itself.
      StopAllCoroutines();
   }

   // INTERFACE METHODS
   public void HideHand()
   {
      spriteHand.enabled = false;
   }

   public void ShowHand()
   {
      spriteHand.enabled = true;
   }

   public void Inactivity()
   {
      character.SetTrigger(TRIGGER_INACTIVITY);
   }

   public void Greet()
   {
      character.SetTrigger(TRIGGER_GREET);
   }

   public void Success()
   {
      // The random 0 or 1 is set before the trigger so the transition it starts can read it; Fail
      // does the same.
      character.animator.SetInteger(INT_RANDOM, UnityEngine.Random.value < 0.5f ? 1 : 0);
      character.SetTrigger(TRIGGER_SUCCESS);
   }

   public void Fail()
   {
      character.animator.SetInteger(INT_RANDOM, UnityEngine.Random.value < 0.5f ? 1 : 0);
      character.SetTrigger(TRIGGER_FAIL);
   }

   // PRIVATE
   private IEnumerator Blink()
   {
      // Each blink waits a fresh random 4.2 to 7.8 s, then starts a new coroutine for the next
      // blink.
      yield return new WaitForSeconds(UnityEngine.Random.Range(4.2f, 7.8f));

      character.SetTrigger(TRIGGER_BLINK);

      StartCoroutine(Blink());
   }

}
