/*
 * A machine part with two alternative child sprites, chosen by SetType, that on activation hands
 * the chain straight to its counterpart without its own sound or start animation.
 */
using UnityEngine;
using System.Linq;

public class MAC_Board : MAC_Component {
	
	public const int TYPE_A = 0;
	public const int TYPE_B = 1;
	
	private SpriteRenderer spriteA;
	private SpriteRenderer spriteB;
	
	public override void Init(int id, int level, bool isDragable, bool isSelfTrigger, Vector2 fieldPosition, Quaternion rotation)
	{
		base.Init(id, level, isDragable, isSelfTrigger, fieldPosition, rotation);
		
		var sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
		spriteA = sprites.Where(s => s.name.ToLower().Contains("_1")).FirstOrDefault();
		spriteB = sprites.Where(s => s.name.ToLower().Contains("_2")).FirstOrDefault();
	}
	
	public override void Activate()
	{
		ActivateCounterPart();
	}
	
	public void SetType(int type)
	{
		// A type other than TYPE_A or TYPE_B hides both sprites.
		spriteA.enabled = (type == TYPE_A);
		spriteB.enabled = (type == TYPE_B);
	}
}
