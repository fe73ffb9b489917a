/*
 * Animates the slingshot. Its light blinks while an item is dragged, and both band groups scale
 * with the drag's 0-to-1 stretch. Shoot springs the bands back to zero over 0.25 s while playing
 * the sling sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PYB_Slingshot : MonoBehaviour
{
   private const float BLINKING_SECONDS = 0.33f;

   public SpriteRenderer spriteLight;
   public GameObject spriteGroupBandBack;
   public GameObject spriteGroupBandFront;

   private PYB_Game mother;

   private bool isBlinking;
   private bool isShooting;

   private void Start()
   {
      mother = FindObjectOfType<PYB_Game>();

      spriteLight.enabled = false;
      // The bands start at zero scale.
      Stretch(0f);
   }

   // INTERFACE METHODS
   public void StartBlinking()
   {
      // isBlinking is set in the coroutine's first step, which runs during StartCoroutine, so
      // repeat calls return here.
      if (isBlinking)
      {
         return;
      }

      StartCoroutine(BlinkRountine());
   }
   public void StopBlinking()
   {
      // The blink loop notices this after its current wait and then turns the light off.
      isBlinking = false;
   }

   public void Stretch(float stretching)
   {
      spriteGroupBandBack.transform.localScale = new Vector3(stretching, stretching, 1f);
      spriteGroupBandFront.transform.localScale = new Vector3(stretching, stretching, 1f);
   }

   public void Shoot()
   {
      if (!isShooting)
      {
         StartCoroutine(ShootRoutine());
      }
   }

   // PRIVATE
   private IEnumerator BlinkRountine()
   {
      isBlinking = true;

      while (isBlinking)
      {
         spriteLight.enabled = !spriteLight.enabled;
         yield return new WaitForSeconds(BLINKING_SECONDS);
      }

      spriteLight.enabled = false;
   }

   private IEnumerator ShootRoutine()
   {
      isShooting = true;

      SoundManager.instance.Play(mother.soundNameSling);

      float t = 0f;
      float duration = 0.25f;
      while (t < duration)
      {
         yield return new WaitForFixedUpdate();
         t += Time.fixedDeltaTime;

         float p = t / duration;
         // Square-root easing releases fast: at p = 0.25 the bands are already at half scale.
         Stretch(Mathf.Lerp(1f, 0f, Mathf.Sqrt(p)));
      }

      isShooting = false;
   }


}
