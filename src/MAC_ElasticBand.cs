/*
 * An elastic band linking two machine parts: once counterPart and then preLayeredPart are set, it
 * computes an anchor on each, centers its own target between them and picks, stretches and turns
 * one of three band sprites to span the gap. In the panel it shows a thumb sprite, switching to
 * the band when pressed or dropped near its target. On activation it hands the chain straight to
 * its counterpart.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class MAC_ElasticBand : MAC_Component {
	
	/// <summary>
	/// Per part type, the offset from that part's target to its band anchor, turned by the part's
	/// rotation before use.
	/// </summary>
	private Dictionary<Type, Vector2> connectionMap;
	
	public MAC_Component preLayeredPart { get; private set; }
	
	private SpriteRenderer spriteThumb;
	private SpriteRenderer spriteBand;
	
	private SpriteRenderer spriteBandLong;
	private SpriteRenderer spriteBandNormal;
	private SpriteRenderer spriteBandShort;
	
	public override void Init(int id, int level, bool isDragable, bool isSelfTrigger, Vector2 fieldPosition, Quaternion rotation)
	{
		base.Init(id, level, isDragable, isSelfTrigger, fieldPosition, rotation);
		
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach(var sprite in sprites)
		{
			if(sprite.name.ToLower().Contains("_thumb"))
			{
				spriteThumb = sprite;
			}
			else if(sprite.name.ToLower().Contains("_long"))
			{
				spriteBandLong = sprite;
			}
			else if(sprite.name.ToLower().Contains("_normal"))
			{
				spriteBandNormal = sprite;
			}
			else if(sprite.name.ToLower().Contains("_short"))
			{
				spriteBandShort = sprite;
			}
		}
	}
	
	/// <summary>
	/// counterPart must already be set and both part types must be among connectionMap's four keys,
	/// because SetBandSprite reads both; it also assigns spriteBand, which OnClickEvent uses, so
	/// this must run before any press.
	/// </summary>
	public void SetPreLayeredPart(MAC_Component preLayeredPart)
	{
		this.preLayeredPart = preLayeredPart;
                
		SetBandSprite();
	}

	public override void OnClickEvent(GameObject obj, TouchEvent e)
	{	
		if(obj != null && obj.name == transform.name && e == TouchEvent.DOWN)
		{
			spriteBand.enabled = true;
			spriteThumb.enabled = false;
		}
		
		// Uses the same distance threshold the base class snaps with to choose band or thumb for
		// the drop.
		if(isDragMode && e == TouchEvent.UP)
		{
			if(Vector2.Distance(transform.position, posTarget) > TARGET_DISTANCE_THRESHOLD)
			{
				spriteBand.enabled = false;
				spriteThumb.enabled = true;
			}
			else
			{
				spriteBand.enabled = true;
				spriteThumb.enabled = false;
			}
		}
		
		base.OnClickEvent(obj, e);
	}
	
	public override void OnMachineStateEvent(bool isActive)
	{
		// Only clears the activation mark; the band never starts a chain itself and has no sound
		// or animation to reset.
		this.isActive = false;
	}
	
	public override void Activate()
	{		
		ActivateCounterPart();
	}

	private void SetBandSprite()
	{
		connectionMap = new Dictionary<Type, Vector2>();
		
		connectionMap.Add(Type.LUGGAGE_STRAP, new Vector2(210f, -128f));
		connectionMap.Add(Type.STEAM_ENGINE, new Vector2(109f, 24f));
		connectionMap.Add(Type.WHEEL_BAR, new Vector2(28f, -145f));
		connectionMap.Add(Type.MOUSE, new Vector2(124f, 90f));
		
		Vector3 v0 = preLayeredPart.posTarget + (preLayeredPart.rotation * connectionMap[preLayeredPart.type]);
		
		Vector3 v1 = counterPart.posTarget + (counterPart.rotation * connectionMap[counterPart.type]);
		
		Vector3 v = v1 - v0;
		
		// The band's own target is the midpoint between the two anchors.
		posTarget = v0 + v * 0.5f;

		float length = Mathf.Abs(v.magnitude);
		
		// Picks the shortest sprite whose renderer width times 1.5384615385 covers the gap; e.g. a
		// gap of 300 with short 200 and normal 400 after that factor picks normal.
		if(length <= spriteBandShort.GetComponent<Renderer>().bounds.size.x * 1.5384615385f)
		{
			spriteBand = spriteBandShort;
		}
		else if(length <= spriteBandNormal.GetComponent<Renderer>().bounds.size.x * 1.5384615385f)
		{
			spriteBand = spriteBandNormal;
		}
		else
		{
			spriteBand = spriteBandLong;
		}
		
		// Stretches to the gap plus 25, e.g. (300 + 25) / 400 = 0.8125.
		float scaleX = (length + 25f) / (spriteBand.GetComponent<Renderer>().bounds.size.x * 1.5384615385f);
		spriteBand.transform.localScale = new Vector3(scaleX, 1, 1);

		// Atan2(x, y) measures from the y axis, so 90 - rot is the angle from the x axis; e.g. v =
		// (100, 0) gives rot 90 and a z rotation of 0, a horizontal band.
		float rot = Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;
		
		spriteBand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90 - rot));
	}
}
