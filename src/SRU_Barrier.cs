/*
 * A barrier on the plane is either a flap above or a bag below, chosen at random in Init. Init
 * gives it a sprite, an offset, a kinematic rigidbody with a trigger collider, and adds it to the
 * airplane's barrier list. When the game object's collider enters the trigger, the barrier reports
 * itself so an action hint can be shown. Fifteen seconds later, once the game is running, it
 * leaves the list and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class SRU_Barrier : MonoBehaviour
{
	private SRU_Game mother;
	private SRU_Airplane airplane;

	public Type type { get; private set; }
	public BoxCollider boxCollider { get; private set; }

	public enum Type
	{
		FLAP = 1,
		BAG = 3
	}

	public void Init( SRU_Airplane airplane )
	{
		mother = FindObjectOfType<SRU_Game>();
		this.airplane = airplane;

		type = GetRandomType();
		// The lowercase suffix, such as "_flap", is what SRU_Character matches by name to tell
		// which barrier it hit.
		transform.name = transform.name + "_" + type.ToString().ToLower();

		var spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		// The enum values 1 and 3 index spriteAirplane directly, so that array needs at least four
		// entries.
		spriteRenderer.sprite = mother.spriteAirplane[(int)type];
		spriteRenderer.sortingLayerName = "Main";

		var position = Vector3.zero;
		switch( type )
		{
			case Type.FLAP:
				position      = new Vector3( -10f, 215f, 0f );
				spriteRenderer.sortingOrder = -100;
				break;
			case Type.BAG:
				position      = new Vector3( 0, -275f, 0 );
				spriteRenderer.sortingOrder = 10;
				break;
		}
		transform.position += position;

		boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size += new Vector3( 0, 0, 10f );
		boxCollider.isTrigger = true;
		if( type == Type.FLAP )
		{
			boxCollider.size -= new Vector3( 50f, 0, 0 );
		}

		var rigidBody = gameObject.AddComponent<Rigidbody>();
		rigidBody.isKinematic = true;

		airplane.barriers.Add( this );
		StartCoroutine( DestroyAfterSeconds( 15f ) );
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.tag == "GUI" ) return;

		if( other.name == mother.name )
		{
			mother.OnBarrierInRange( this );
		}
		else
		{
			// Any other non-GUI collider switches this trigger off, so that barrier reports
			// nothing after it.
			GetComponent<Collider>().enabled = false;
		}
	}

	private Type GetRandomType()
	{
		Type[] values = System.Enum.GetValues( typeof(Type) ) as Type[];
		// The integer Random.Range excludes its upper bound, so index 0 (FLAP) or 1 (BAG) is drawn
		// with equal chance.
		return values[Random.Range( 0, System.Enum.GetValues( typeof(Type) ).Length )];
	}

	IEnumerator DestroyAfterSeconds( float seconds = 15f )
	{
		yield return new WaitForSeconds( seconds );

		// While paused the barrier waits, and is removed once the game runs again.
		while( !mother.isRunning ) yield return null;
		airplane.barriers.Remove( this );
		Destroy( gameObject );
	}
}
