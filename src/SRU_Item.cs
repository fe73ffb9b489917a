/*
 * An item is either a passenger's order or a thrown copy of it. A clickable Init builds an order
 * with a random item type, an item sprite over a speech bubble, and a passenger. The passenger is
 * drawn at random from the game's list but is never one of the last six drawn. The order appears
 * after 0.3 seconds and listens for clicks. A click goes to SRU_Game, which hands the item to the
 * airplane. Throw flies an item in an arc onto a target, reports the serve, hides the target's
 * order and makes its passenger smile. Fifteen seconds after Init, an item destroys itself if the
 * game is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SRU_Item : MonoBehaviour
{
	public const float THROW_DURATION_SECONDS = 0.75f;
	public const string CHARACTER_TRIGGER_SMILE = "smile";
	public const string CHARACTER_TRIGGER_ORDER = "order";

	private SRU_Game mother;
	public AF2DCharacter passenger;
	public SpriteRenderer spriteItem;
	public SpriteRenderer spriteBubble;

	private List<SpriteRenderer> renderers;
	public bool clickable { get; set; }
	public Type type { get; private set; }

	public enum Type
	{
		RANDOM = 0,
		MASK = 1,
		HOTDOG = 2,
		BANANA = 3,
		NEWSPAPER = 4,
		PILLOW = 5,
		SAUSAGE = 6,
		CAFE = 7,
		ICECREAM = 8,
		HEADPHONES = 9,
		ORANGEJUICE = 10,
		BAG = 11
	}

	private void OnDestroy()
	{
		// Only items that are clickable at this point are unsubscribed here.
		if( clickable && Singleton<InputManager>.instance != null )
		{
			Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
		}

		StopCoroutine( "DestroyAfterSeconds" );
	}

	private void OnClickEvent( GameObject obj, TouchEvent e )
	{
		// The prefix test matches the item's own children, such as the bubble, which carries the
		// BoxCollider2D that receives the click.
		if( clickable && obj != null && obj.name.StartsWith( this.name ) && e == TouchEvent.DOWN )
		{
			mother.OnItemClicked( this );
			// This repeats the checks OnItemClicked makes, so the order is hidden only when the
			// serve went ahead.
			if( mother.isRunning && mother.stewardess.IsIdle() )
			{
				spriteItem.enabled = false;
				spriteBubble.enabled = false;
			}
		}
	}

	public void Init( Type type = Type.RANDOM, bool clickable = true, bool isExtraPassenger = false )
	{
		mother = FindObjectOfType<SRU_Game>();

		this.clickable = clickable;
		if( this.clickable ) Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
		// RANDOM (0) is replaced by a drawn type. Enum.GetValues returns values sorted by value,
		// so range 1–11 yields MASK through BAG, never RANDOM.
		this.type = ( int )type == 0 ? GetRandomType() : type;
		transform.name = transform.name + "_" + this.type.ToString().ToLower();

		if( !isExtraPassenger )
		{
			var itemObject = new GameObject( transform.name + "_Item" );
			itemObject.transform.parent = transform;
			// An order's item sits 75 right and 175 up, just above the bubble at 150 up. A
			// non-clickable item sits at the item's own position.
			itemObject.transform.position = transform.position + ( this.clickable ? new Vector3( 75f, 175f, 0f ) : Vector3.zero );
			spriteItem = itemObject.AddComponent<SpriteRenderer>();
			// Type minus one indexes spriteItems, so MASK uses 0 and BAG uses 10, and the array
			// needs eleven entries.
			spriteItem.sprite = mother.spriteItems[( int )this.type - 1];
			spriteItem.sortingLayerName = "Main";
			spriteItem.sortingOrder = -49;
		}

		if( this.clickable || isExtraPassenger )
		{
			if( !isExtraPassenger )
			{
				var bubbleObject = new GameObject( transform.name + "_Bubble" );
				bubbleObject.transform.parent = transform;
				bubbleObject.transform.position = transform.position + new Vector3( 75f, 150f, 0f );
				spriteBubble = bubbleObject.AddComponent<SpriteRenderer>();
				// Index 2 of spriteAirplane is the bubble, between the flap at 1 and the bag at 3.
				spriteBubble.sprite = mother.spriteAirplane[2];
				spriteBubble.sortingLayerName = "Main";
				spriteBubble.sortingOrder = -50;
				spriteBubble.gameObject.AddComponent<BoxCollider2D>();
			}

			string passengerName = null;
			// The queue keeps up to six recent names. The passengers list needs at least seven
			// distinct names for this loop to always end.
			do
			{
				passenger = mother.passengers[Random.Range( 0, mother.passengers.Count )];
				passengerName = passenger.name;
			} while( passengerName == null || mother.lastPassengerNames.Contains( passengerName ) );

			mother.lastPassengerNames.Enqueue( passengerName );
			if( mother.lastPassengerNames.Count > 6 ) mother.lastPassengerNames.Dequeue();

			var passengerObject = ( GameObject )Instantiate( passenger.gameObject );
			passengerObject.name = transform.name + "_Passenger";
			passengerObject.transform.parent = transform;
			// The copy sits one unit off the item on every axis.
			passengerObject.transform.localPosition = Vector3.one;

			passenger = passengerObject.GetComponent<AF2DCharacter>();
			// This is collected after the passenger copy is added, so it covers the passenger,
			// item and bubble renderers.
			renderers = GetComponentsInChildren<SpriteRenderer>().ToList();
			if( !isExtraPassenger )
				StartCoroutine( ShowAfterSeconds( 0.3f ) );
		}

		StartCoroutine( DestroyAfterSeconds( 15f ) );
	}

	public void Throw( SRU_Item target )
	{
		StartCoroutine( ThrowRoutine( target ) );
	}

	private Type GetRandomType()
	{
		Type[] values = System.Enum.GetValues( typeof(Type) ) as Type[];
		return values[Random.Range( 1, System.Enum.GetValues( typeof(Type) ).Length )];
	}

	private IEnumerator ThrowRoutine( SRU_Item target )
	{
		Vector3 posStart = transform.position;
		float rotateDirection = Random.value < 0.5f ? 1 : -1;

		float t = 0f;
		float duration = THROW_DURATION_SECONDS;

		while( t < duration )
		{
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;

			// i runs from about 0 to 1. Because Time.fixedDeltaTime steps can overshoot, the final
			// step can slightly exceed 1.
			float i = t / duration;

			// The sine adds a hop: at i 0.5 the item is halfway along and 300 units up, and at i 0
			// and 1 the lift is zero. It also spins one full turn in a random direction.
			transform.position = Vector3.Lerp( posStart, target.transform.position, i ) + new Vector3( 0, Mathf.Sin( Mathf.PI * i ) * 300f, 0f );
			transform.localRotation = Quaternion.AngleAxis( rotateDirection * 360f * i, Vector3.forward );
		}

		// The item snaps exactly onto the target, whatever the last step reached.
		transform.position = target.transform.position;
		mother.OnServed( type );
		target.spriteItem.enabled = false;
		target.spriteBubble.enabled = false;
		target.passenger.animator.SetTrigger( CHARACTER_TRIGGER_SMILE );
		Destroy( gameObject );
	}

	private void SetVisibility( bool isVisible )
	{
		renderers.ForEach( s => s.enabled = isVisible );
	}

	private IEnumerator ShowAfterSeconds( float seconds = 0.3f )
	{
		// If the game is not running, the order stays visible and no order animation or sound
		// plays.
		if( mother.isRunning ) SetVisibility( false );
		else yield break;

		yield return new WaitForSeconds( seconds );

		if( mother.isRunning )
		{
			SetVisibility( true );

			passenger.animator.SetTrigger( CHARACTER_TRIGGER_ORDER );
			Singleton<SoundManager>.instance.Play( "Wish" );
		}
	}

	private IEnumerator DestroyAfterSeconds( float seconds = 15f )
	{
		yield return new WaitForSeconds( seconds );

		// An item whose timer ends while the game is not running is not destroyed by this routine.
		if( mother.isRunning )
			Destroy( gameObject );
	}
}
