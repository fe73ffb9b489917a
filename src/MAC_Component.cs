/*
 * A piece of a chain-reaction machine laid out on a grid: draggable pieces are moved from their
 * panel position onto a target cell and snap there when dropped close enough. When MAC_Game raises
 * its machine-state event, self-triggering pieces start the chain, and each activated piece passes
 * it on through ActivateCounterPart, reporting success or failure to MAC_Game. A luggage strap
 * with no counterpart ends the chain and completes the machine after a delay. Init must run before
 * the piece is used, since it subscribes to input and machine events and computes the target.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[RequireComponent(typeof(Animator))]
public class MAC_Component : MonoBehaviour {
	
	public Type type = Type.BALL;
	
	public const string TRIGGER_LEVEL = "level";
	public const string TRIGGER_START = "start";
	public const string TRIGGER_RESET = "reset";
	
	/// <summary>
	/// Largest distance from posTarget at which a dropped piece still snaps onto it.
	/// </summary>
	public const float TARGET_DISTANCE_THRESHOLD = 150f;
	public const float SCALE_NORMAL = 1f;
	public const float SCALE_SMALL = 0.65f;
	
	public int id { get; protected set; }
	public int level { get; protected set; }
	
	public bool isDragable { get; protected set; }
	public bool isSelfTrigger { get; protected set; }
	public bool isActive { get; protected set; }
	
	public Vector2 fieldPosition { get; protected set; }
	public Quaternion rotationStart { get; protected set; }
	public Quaternion rotation { get; protected set; }
	
	/// <summary>
	/// The piece this one activates next; null on the strap that ends the chain.
	/// </summary>
	public MAC_Component counterPart { get; set; }
	
	public Vector3 posTarget { get; protected set; }
	
	protected MAC_Game mother;
	protected Animator animator;
	
	/// <summary>
	/// Where the piece sat when Init ran; failed drops return it here.
	/// </summary>
	protected Vector3 posOrigin;
	protected Vector3 posStart;
	/// <summary>
	/// Position after the last drop, used to tell whether a failed drop pulled the piece off its
	/// target.
	/// </summary>
	protected Vector3 posOld;

	
	protected bool isDragMode = false;

	public virtual void Awake()
	{
	}
	
	public virtual void Start()
	{		
	}
	
	public virtual void Init(int id, int level, bool isDragable, bool isSelfTrigger, Vector2 fieldPosition, Quaternion rotation)
	{
		mother = FindObjectOfType<MAC_Game>();
		mother.OnMachineStateEvent += OnMachineStateEvent;
		
		posOrigin = transform.position;
		rotationStart = transform.localRotation;
		
		animator = GetComponent<Animator>();
		
		Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
		Singleton<InputManager>.instance.OnMoveEvent += OnMoveEvent;
		
		this.id = id;
		this.level = level;
		this.isDragable = isDragable;
		this.isSelfTrigger = isSelfTrigger;
		this.fieldPosition = fieldPosition;
		this.rotation = rotation;
		
		// Target cell in world space, e.g. field xMin 100, tile width 50 and column 2 give x 200.
		posTarget = new Vector3(mother.fieldRect.xMin + fieldPosition.x * mother.tileSize.x, mother.fieldRect.yMin + fieldPosition.y * mother.tileSize.y, 0f);
		
		if(animator.runtimeAnimatorController != null)
		{
			animator.SetInteger(TRIGGER_LEVEL, level);
		}
		
		// Draggable pieces wait in the panel at the small scale.
		if(isDragable)
		{
			transform.localScale = new Vector3(SCALE_SMALL, SCALE_SMALL, 1f);
		}
	}
	
	private void OnDestroy()
	{
		if(mother != null)
		{
			mother.OnMachineStateEvent -= OnMachineStateEvent;
		}
		
		if(Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
			Singleton<InputManager>.instance.OnMoveEvent -= OnMoveEvent;
		}
	}
	
	public virtual void OnClickEvent(GameObject obj, TouchEvent e)
	{
		if(!isDragable) return;
		
		// Drop handling depends on the drag state from the previous press, so it must run before
		// isDragMode is recomputed below.
		if(isDragMode && e == TouchEvent.UP)
		{
			// Too far from the target, or a target coordinate equal to -1, sends the piece back to
			// its origin at panel size and start rotation.
			if(Vector2.Distance(transform.position, posTarget) > TARGET_DISTANCE_THRESHOLD || (posTarget.x == -1f || posTarget.y == -1f))
			{
				transform.position = posOrigin;
				transform.localScale = new Vector3(SCALE_SMALL, SCALE_SMALL, 1f);
				transform.localRotation = rotationStart;
				
				mother.PlaySound(Game.SOUND_NEGATIVE);
				
				// If the last drop had placed it on the target, the piece has just been taken off
				// the field, so MAC_Game is told.
				if(posOld == posTarget)
				{
					mother.OnBackToPanel(this);
				}				
			}
			else
			{
				transform.position = posTarget;
				mother.PlaySound(Game.SOUND_POSITIVE);
			}
			
			posOld = transform.position;
			
			// Undoes the +100 sorting-order lift applied on press.
			SetLayerOrder(Vector3.down);
		}
		
		// Every piece receives every click; only a press on an object with this piece's name
		// starts a drag, and any other event ends it.
		isDragMode = obj != null && obj.name == transform.name && e == TouchEvent.DOWN;
		
		if(isDragMode)
		{	
			posStart = new Vector3(transform.position.x, transform.position.y, 0f);
			
			// A piece lifted from its panel grows to full size and takes its placed rotation; one
			// lifted from its target keeps its look.
			if(posStart != posTarget)
			{
				transform.localScale = new Vector3(1f, 1f, 1f);
				transform.localRotation = rotation;
			}
			
			SetLayerOrder(Vector3.up);
		}
	}
	
	protected void OnMoveEvent(Vector3 posDelta)
	{
		if(!isDragable) return;
		
		if(isDragMode)
		{
			// posDelta is added to the press position, not the current one, so it is the total
			// offset since the press.
			transform.position = posStart + posDelta;
		}
	}
	
	public virtual void OnMachineStateEvent(bool isActive)
	{		
		// On machine start only self-triggering pieces act, starting the chain if placed correctly
		// and reporting failure otherwise.
		if(isActive)
		{
			if(isSelfTrigger)
			{
				if(IsValid())
				{
					Activate();
				}
				else
				{
					mother.OnActivationFailed(this);
				}
			}
		}
		else
		{
			// On machine stop: clear the activation mark, stop the sound named after the type and
			// reset the animation.
			this.isActive = false;
			
			Singleton<SoundManager>.instance.Stop(type.ToString().ToLower());
			if(animator.runtimeAnimatorController != null)
			{
				animator.SetTrigger(TRIGGER_RESET);
			}
		}
	}
	
	public virtual void Activate ()
	{
		Debug.Log("OnActivation: " + transform.name);
		
		// The sound name is the lowercased type, e.g. Type.BALL plays ball.
		Singleton<SoundManager>.instance.Play(type.ToString().ToLower());
		if(animator.runtimeAnimatorController != null)
		{
			animator.SetTrigger(TRIGGER_START);
		}
	}
	
	public virtual void ActivateCounterPart()
	{
		// isActive lets each piece pass the chain on only once per run; the machine-stop event
		// clears it.
		if(!isActive)
		{
			isActive = true;
			
			if(counterPart != null && counterPart.IsValid())
			{		
				counterPart.Activate();
				mother.OnActivationSuccessful(this);
			}
			else if(type == MAC_Component.Type.LUGGAGE_STRAP && counterPart == null)
			{
				// A strap with no counterpart is the end of the chain; the machine completes 4.5
				// seconds later.
				StartCoroutine(OnMachineCompleteRoutine());
			}
			else
			{
				mother.OnActivationFailed(this);
			}
		}
		
	}
	
	public bool IsValid()
	{
		// Straps are always valid; other pieces must be idle, not dragged and exactly at
		// posTarget, which a successful drop assigns exactly.
		return (type == MAC_Component.Type.LUGGAGE_STRAP || (!isActive && !isDragMode && transform.position == posTarget));
	}
	
	public void SetSpriteEnabled(string name, bool isEnabled)
	{
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		// Changes only the first child sprite with exactly this name.
		sprites.Where(s => s.name == name).FirstOrDefault().enabled = isEnabled;
	}
	
	private void SetLayerOrder(Vector3 order)
	{
		SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sprite in sprites)
		{
			// Press adds 100 and release subtracts 100, keeping a dragged piece drawn above the
			// others while it moves.
			sprite.sortingOrder += (order == Vector3.up) ? 100 : -100;
		}
	}
	
	private IEnumerator OnMachineCompleteRoutine()
	{
		yield return new WaitForSeconds(4.5f);
		
		mother.OnMachineComplete();
	}
	
	public enum Type
	{
		BALL = 0,
		BALLOON = 1,
		BOARD = 2,
		CANDLE = 3,
		CHEESE = 4,
		ELASTIC_BAND = 5,
		LUGGAGE_STRAP = 6,
		MAGNET = 7,
		MAGNET_WAGON = 8,
		MOUSE = 9,
		ROPE = 10,
		SEESAW = 11,
		STEAM_ENGINE = 12,
		WEIGHT = 13,
		WHEEL_BAR = 14,
	}
}
