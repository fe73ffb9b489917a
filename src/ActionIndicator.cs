/*
 * Shows a sprite arrow that bobs back and forth along a direction a set number of times and then
 * destroys itself. Init sets up the sprite and its rotation, and when a listener is given it also
 * adds a collider and subscribes to the shared input manager. Init then starts IndicateRoutine,
 * which drives the motion until isAlive turns false and then calls Dismiss. Clicks are matched by
 * GameObject name, so each indicator needs a distinct name.
 */
using UnityEngine;
using System.Collections;

public class ActionIndicator : MonoBehaviour {

	public delegate void OnClickListener (Vector3 direction);
	/// <summary>
	/// Init assigns this with =, so it holds only the listener given there.
	/// </summary>
	public event OnClickListener onClickEvent;
	
	private const float INDICATE_INTERVAL_SECONDS = 0.33f;
	private const float INDICATE_INTERVAL_DISTANCE = 75;
	
	private Vector3 direction;
	private int loopCount;
	private bool isAlive;

	public void Init (int index, Vector3 position, Vector3 direction, int loopCount, OnClickListener onClickListener) {
		this.direction = direction;
		this.loopCount = loopCount;
		this.onClickEvent = onClickListener;
		this.isAlive = true;
		
		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/Misc");
		SpriteRenderer sprite = transform.gameObject.AddComponent<SpriteRenderer>();
		sprite.sprite = sprites[0];
		sprite.sortingLayerName = "GUI";
		sprite.sortingOrder = 0;
		transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		// Turns the sprite so its local down axis points along direction.
		transform.localRotation = Quaternion.FromToRotation(Vector3.down, direction);

		// The collider and subscription are added only when a listener is given, and OnDestroy
		// checks the same condition before unsubscribing.
		if (this.onClickEvent != null) {
			Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
			transform.gameObject.AddComponent<BoxCollider2D>();
		}

		StartCoroutine(IndicateRoutine(this.direction));
	}
	
	private void OnClickEvent(GameObject obj, TouchEvent e) {
		// OnClick
		if (obj != null && obj.name == transform.name && e == TouchEvent.DOWN && this.onClickEvent != null) {
			this.onClickEvent(this.direction);
		}
	}

	private void OnDestroy () {
		if (this.onClickEvent != null && Singleton<InputManager>.instance != null) {
			Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
		}
	}
	
	public void Dismiss() {
		Destroy(this.gameObject);
	}

	private IEnumerator IndicateRoutine(Vector3 direction) {
		// For example, direction (0, 1, 0) gives an offset of (0, 75, 0).
		Vector3 posOffset = Vector3.Scale(new Vector3(INDICATE_INTERVAL_DISTANCE, INDICATE_INTERVAL_DISTANCE, 0), direction);
		int loop = 0;
		float t = 0;
		while (isAlive) {
			Vector3 posStart = transform.position;
			// Even legs move out by posOffset over 0.33 s and odd legs move back over 0.495 s.
			// Setting the position to posEnd after each leg keeps round trips from drifting.
			Vector3 posEnd = loop % 2 == 0 ? posStart + posOffset : posStart - posOffset;
			t = 0;
			float duration = loop % 2 == 0 ? ActionIndicator.INDICATE_INTERVAL_SECONDS : ActionIndicator.INDICATE_INTERVAL_SECONDS*1.5f;
			while (t < duration) {
				yield return new WaitForFixedUpdate();
				t += Time.deltaTime;
				float i = t/duration;
				transform.position = Vector3.Lerp(posStart, posEnd, i);
			};
			transform.position = posEnd;
			loop++;
			
			// Each loop is two legs, so loopCount 3 ends after 6 legs. With loopCount zero or
			// below the count never matches, and the motion runs until the object is destroyed.
			if (loop == loopCount*2) {
				this.isAlive = false;
			}
		}

		Dismiss();
	}
}
