/*
 * Scrolls cloud sprites to the right in looping parallax layers. Start builds one layer per listed
 * cloud. Each layer holds the cloud plus two clones placed 1125 and 2250 units to its left, each
 * with a random vertical shift of up to 75. FixedUpdate moves every cloud of a layer at that
 * layer's speed. Once a cloud passes x 1125, it jumps back to x -2250 at its own starting height.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof(AF2DCharacter) )]
public class HomeClouds : MonoBehaviour
{
	[System.Serializable]
	private class CloudLayer
	{
		public List<SpriteRenderer> clouds;
		public float speed;
		public Dictionary<SpriteRenderer, Vector3> startPosition;

		public CloudLayer( HomeClouds script, SpriteRenderer cloud, float speed )
		{
			this.clouds = new List<SpriteRenderer>();
			this.speed = speed;
			this.startPosition = new Dictionary<SpriteRenderer, Vector3>();

			this.clouds.Add( cloud );
			startPosition.Add( cloud, cloud.transform.position );

			var clone1 = script.CloneCloud( cloud, cloud.transform.position - new Vector3( 1125f, Random.Range( -75f, 75f ), 0f ) );
			startPosition.Add( clone1, clone1.transform.position );
			this.clouds.Add( clone1 );

			var clone2 = script.CloneCloud( cloud, cloud.transform.position - new Vector3( 2250f, Random.Range( -75f, 75f ), 0f ) );
			startPosition.Add( clone2, clone2.transform.position );
			this.clouds.Add( clone2 );
		}
	}

	private const float CLOUD_SPEED_AVERAGE = 20f;
	private const float CLOUD_MOVING_DISTANCE = 2250f;
	private const float CLOUD_CLONE_POSITION_Y_OFFSET = 75f;
	private List<CloudLayer> cloudLayers;
	private int cloudLayerCount;


	public List<SpriteRenderer> clouds = new List<SpriteRenderer>();

	void Start()
	{
		cloudLayers = new List<CloudLayer>();
		cloudLayerCount = clouds.Count;

		for( int i = 0; i < cloudLayerCount; i++ )
		{
			// Speeds drop by 2.5 per layer: the first layer moves at 20, the second at 17.5 and
			// the fifth at 10, while a ninth layer would get 0.
			cloudLayers.Add( new CloudLayer( this, clouds[i], CLOUD_SPEED_AVERAGE - i * 2.5f ) );
		}
	}

	void FixedUpdate()
	{
		for( int i = 0; i < cloudLayerCount; i++ )
		{
			foreach( var cloud in cloudLayers[i].clouds )
			{
				cloud.transform.position += new Vector3( cloudLayers[i].speed * Time.fixedDeltaTime, 0f, 0f );
				if( cloud.transform.position.x > 1125f )
				{
					// The wrap spans 3375 units, from -2250 to 1125, which is three times the 1125
					// spacing, so a layer's three clouds stay evenly apart. The y comes from that
					// cloud's own startPosition entry, so each clone keeps its random height.
					cloud.transform.position = new Vector3( -CLOUD_MOVING_DISTANCE, cloudLayers[i].startPosition[cloud].y, 0f );
				}
			}
		}
	}

	SpriteRenderer CloneCloud( SpriteRenderer cloud, Vector3 position )
	{
		var clone = ( GameObject )Instantiate( cloud.gameObject, position, Quaternion.identity );
		// The clones are children of this object.
		clone.transform.parent = transform;
		return clone.GetComponent<SpriteRenderer>();
	}
}
