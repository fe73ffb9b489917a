/*
 * Drives an achievement sticker in one of three roles chosen by Init. An ACHIEVE pop-up waits its
 * turn, grows, flies into the journal button, then saves the achievement. A JOURNAL sticker sits
 * at its page spot. A THUMB sticker can be dragged. Click and move events from InputManager drive
 * the drag: a press on an object with this sticker's name starts it, moves offset it from the
 * press point, and a release ends it, and each step raises this sticker's own events.
 * GameManager's isShowingAchievement flag lets only one pop-up fly at a time.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[RequireComponent (typeof (Animator))]
public class Sticker : MonoBehaviour 
{
	#region Public Delegates

	public delegate void OnStickerClickListener(Sticker sticker, TouchEvent e);
	public delegate void OnStickerDragListener(Sticker sticker);

	#endregion

	#region Public Events

	public event OnStickerClickListener OnStickerClickEvent;
	public event OnStickerDragListener OnStickerDragStartEvent;
	public event OnStickerDragListener OnStickerDragEndEvent;

	#endregion

	#region Public Types

	public enum Type
	{
		ACHIEVE,
		JOURNAL,
		THUMB
	}

	#endregion

	#region Public Properties

	public Achievement achievement { get; set; }

	public SpriteRenderer sprite;
	public MultiLanguageText txtTitle;
	public MultiLanguageText txtDescription;

	/// <summary>
	/// Set by Init from GetPagePosition. JournalBar measures a drop against it.
	/// </summary>
	public Vector3 posJournal { get; private set; }
	/// <summary>
	/// Captured on each press that starts a drag. Moves offset from it, and JournalBar's MoveBack
	/// returns the sticker here.
	/// </summary>
	public Vector3 posStart { get; private set; }

	#endregion

	#region Private Constants

	private const string TRIGGER_NEW = "new";

	private Vector2 SCALE_NORMAL = Vector3.one;
	private Vector2 SCALE_THUMB = new Vector3(0.5f, 0.5f, 1.0f);

	/// <summary>
	/// Corner anchors of the journal pages. GetPagePosition adds a small offset to one of them for
	/// each achievement.
	/// </summary>
	private Vector2 PAGE_LEFT_TOP_LEFT = new Vector2(-371f, 50f);
	private Vector2 PAGE_LEFT_TOP_RIGHT = new Vector2(-150f, 50f);
	private Vector2 PAGE_LEFT_BOTTOM_LEFT = new Vector2(-371f, -182f);
	private Vector2 PAGE_LEFT_BOTTOM_RIGHT = new Vector2(-150f, -182f);
	private Vector2 PAGE_RIGHT_TOP_LEFT = new Vector2(135f, 50f);
	private Vector2 PAGE_RIGHT_TOP_RIGHT = new Vector2(376f, 50f);
	private Vector2 PAGE_RIGHT_BOTTOM_LEFT = new Vector2(135f, -182f);
	private Vector2 PAGE_RIGHT_BOTTOM_RIGHT = new Vector2(376f, -182f);

	#endregion

	#region Private Properties

	private Animator animator;
	private NavigationJournal btnNavigationJournal;

	private Type type;

	/// <summary>
	/// Reset on every click event: true only while the latest event hit this sticker.
	/// </summary>
	private bool isTouched = false;
	/// <summary>
	/// True from a DOWN on this sticker until the next click event of any kind.
	/// </summary>
	private bool isDrag = false;
	/// <summary>
	/// True only while this pop-up holds GameManager's isShowingAchievement flag.
	/// </summary>
	private bool isShowing = false;

	#endregion

	#region Start / Destroy

	private void Start()
	{
		// The animator is fetched here, not in Init, and the click handler that uses it is also
		// only subscribed here, so it is set before it is needed.
		animator = GetComponent<Animator>();

		Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
		Singleton<InputManager>.instance.OnMoveEvent += OnMoveEvent;
	}

	private void OnDestroy()
	{
		if(Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
			Singleton<InputManager>.instance.OnMoveEvent -= OnMoveEvent;
		}

		OnStickerClickEvent = null;
		OnStickerDragStartEvent = null;
		OnStickerDragEndEvent = null;

		// Stops AchievementRoutine so it no longer moves or scales this sticker once it is
		// destroyed.
		StopAllCoroutines();

		// An achievement pop-up destroyed with its scene before its flight ends keeps its
		// achievement as the flight's end does, and lets go of the flag if it holds it.
		if(type == Type.ACHIEVE && Singleton<GameManager>.instance != null)
		{
			if(!AchievementHelper.GetAchievement(achievement))
			{
				KeepAchievement();
			}
			if(isShowing)
			{
				Singleton<GameManager>.instance.isShowingAchievement = false;
			}
		}
	}

	#endregion

	#region Input

	private void OnClickEvent(GameObject obj, TouchEvent e)
	{
		// Every sticker receives every click event, so a release ends this sticker's drag wherever
		// it lands.
		if(isDrag && e == TouchEvent.UP)
		{
			transform.localScale = SCALE_THUMB;

			if(OnStickerDragEndEvent != null)
			{
				OnStickerDragEndEvent(this);
			}
		}

		// Identity is by name. For thumbs, JournalBar sets the name to "Thumb_" plus the
		// achievement.
		isTouched = obj != null && obj.name == transform.name;

		if(isTouched && OnStickerClickEvent != null)
		{
			OnStickerClickEvent(this, e);
		}

		// Any event other than DOWN on this sticker clears the drag.
		isDrag = isTouched && e == TouchEvent.DOWN;

		if(isDrag)
		{
			posStart = transform.position;
			// Full size while dragging; the release handler shrinks it back to thumb scale.
			transform.localScale = SCALE_NORMAL;

			animator.SetTrigger("click");

			if(OnStickerDragStartEvent != null)
			{
				OnStickerDragStartEvent(this);
			}
		}
	}

	private void OnMoveEvent(Vector3 posDelta)
	{
		if(!isDrag)
		{
			return;
		}

		// posDelta is used as the total offset from the press point, not as a per-frame step.
		// Example: posStart (-450, 335) and delta (30, -10) give (-420, 325).
		transform.position = posStart + posDelta;
	}

	#endregion

	#region Init

	public void Init(Achievement achievement, Type type = Type.ACHIEVE)
	{
		this.achievement = achievement;
		this.type = type;

		// The three sheets are joined in order, so an index past the first sheet's end picks from
		// the next. GetSpriteIndex returns up to 41, so together they need at least 42 sprites or
		// the lookup throws.
		Sprite[] spriteSheet = Resources.LoadAll<Sprite>("Textures/Sticker_0");
		spriteSheet = spriteSheet.Concat(Resources.LoadAll<Sprite>("Textures/Sticker_1")).ToArray();
		spriteSheet = spriteSheet.Concat(Resources.LoadAll<Sprite>("Textures/Sticker_2")).ToArray();
		sprite.sprite = spriteSheet[GetSpriteIndex(achievement)];
		// The enum name is lowercased into the text ids. Example: PYB_ALL_LEVEL gives
		// "pyb_all_level_title" and "pyb_all_level_message".
		txtTitle.SetResourceId(achievement.ToString().ToLower() + "_title");
		txtDescription.SetResourceId(achievement.ToString().ToLower() + "_message");
		posJournal = GetPagePosition(achievement);

		if(this.type == Type.ACHIEVE)
		{
			// Moved to the Dialog layer at order 20 so the pop-up draws over the scene.
			sprite.sortingLayerName = "Dialog";
			sprite.sortingOrder = 20;

			txtTitle.gameObject.SetActive(false);
			txtDescription.gameObject.SetActive(false);

			// AchievementRoutine reads this button's position and OnEnterJournal calls it, so one
			// must exist in the scene.
			btnNavigationJournal = FindObjectOfType<NavigationJournal>();

			StartCoroutine(AchievementRoutine());
		}
		else if(this.type == Type.JOURNAL)
		{
			transform.position = posJournal;
			// A journal sticker shows only when GetAchievement is true and IsOpen is false.
			sprite.enabled = AchievementHelper.GetAchievement(achievement) && !AchievementHelper.IsOpen(achievement);
		}
		else if(this.type == Type.THUMB)
		{
			transform.localScale = SCALE_THUMB;

			BoxCollider2D boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
			// The collider size is in local units: at thumb scale 0.5 it covers 62.5 units, and at
			// full drag scale it covers 125.
			boxCollider2D.size = new Vector2(125, 125);

			txtTitle.gameObject.SetActive(false);
			txtDescription.gameObject.SetActive(false);

			gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}

	#endregion

	#region OnEnterJournal

	/// <summary>
	/// Runs at the end of the pop-up's flight. Destroy waits until the end of the frame, so the
	/// routine's flag reset after this call still runs.
	/// </summary>
	private void OnEnterJournal()
	{
		KeepAchievement();

		btnNavigationJournal.Invalidate();
		Destroy(gameObject);
	}

	/// <summary>
	/// Saves the achievement and opens it for the journal.
	/// </summary>
	private void KeepAchievement()
	{
		AchievementHelper.SetAchievement(achievement, true);

		// The Contains check keeps openAchiements free of duplicates when this runs again from
		// OnDestroy.
		if(!Singleton<GameManager>.instance.openAchiements.Contains(achievement))
		{
			Singleton<GameManager>.instance.openAchiements.Add(achievement);
		}
	}

	#endregion

	#region AchievementRoutine

	private IEnumerator AchievementRoutine()
	{
		// Hidden while another pop-up holds the flag.
		sprite.enabled = false;

		// Polls every half second until the other pop-up clears the flag, then claims it in the
		// next step.
		while(Singleton<GameManager>.instance.isShowingAchievement)
		{
			yield return new WaitForSeconds(0.5f);
		}

		Singleton<GameManager>.instance.isShowingAchievement = isShowing = true;
		sprite.enabled = true;

		// The flight's starting point, separate from the drag property of the same name.
		Vector3 posStart = transform.position;
		// The target sits beside the journal button; example, a button at (400, 300) gives
		// (450, 250).
		Vector3 posEnd = new Vector3(btnNavigationJournal.transform.position.x + 50, btnNavigationJournal.transform.position.y - 50, 0);

		Vector3 scaleStart = transform.localScale;
		// The phases run in order: 0.167 s growing to 2.2, 0.167 s settling to 1.75, a 1.5 s hold,
		// then 0.5 s flying to posEnd while shrinking to zero.
		Vector3 scaleEnd = new Vector3(2.2f, 2.2f, 1);

		float t = 0;
		float duration = 0.167f;

		while(t < duration)
		{
			yield return new WaitForFixedUpdate();
			// Example with a 0.02 s fixed step: t is 0.16 after eight steps, so a ninth runs with
			// t = 0.18 and i ≈ 1.08. Vector3.Lerp clamps i to 1, so that step already lands on the
			// end scale.
			t += Time.fixedDeltaTime;
			float i = t / duration;
			transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, i);
		}
		transform.localScale = scaleEnd;

		scaleStart = transform.localScale;
		scaleEnd = new Vector3(1.75f, 1.75f, 1);
		t = 0;
		duration = 0.167f;

		while(t < duration)
		{
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
			float i = t / duration;
			transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, i);
		}
		transform.localScale = scaleEnd;

		yield return new WaitForSeconds(1.5f);

		scaleStart = transform.localScale;
		scaleEnd = new Vector3(0, 0, 1);
		t = 0;
		duration = 0.5f;

		// There is no final snap after this loop; the last step has i ≥ 1, and the clamped Lerp
		// puts the sticker exactly on posEnd at zero scale.
		while(t < duration)
		{
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
			float i = t / duration;
			transform.position = Vector3.Lerp(posStart, posEnd, i);
			transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, i);
		}

		OnEnterJournal();

		// Cleared after OnEnterJournal. When OnDestroy runs later, it finds isShowing false and
		// the achievement already saved, so it does nothing more.
		Singleton<GameManager>.instance.isShowingAchievement = isShowing = false;
	}

	#endregion

	#region Sprites

	/// <summary>
	/// Maps each achievement to its index in the joined sprite sheets. The default 0 is also
	/// CBP_PERFECT_LEVEL_4's index, so any unlisted achievement shows that sprite.
	/// </summary>
	private int GetSpriteIndex(Achievement achievement)
	{
		switch(achievement)
		{
			case Achievement.PYB_ALL_ANIMATIONS : return 14;
			case Achievement.PYB_COSMO_25_TIMES : return 5;
			case Achievement.PYB_PUMPING_10_TIMES : return 11;
			case Achievement.PYB_ALL_LEVEL : return 34;
			case Achievement.PYB_MISS_3_TIMES : return 19;
			case Achievement.PYB_7_IN_ONE_GO : return 31;
			case Achievement.PYB_100_ITEMS : return 3;

			case Achievement.SEC_ALL_ANIMATIONS : return 16;
			case Achievement.SEC_COSMO_3_TIMES : return 10;
			case Achievement.SEC_PATSCHULKE_5_TIMES : return 2;
			case Achievement.SEC_ALL_LEVEL : return 24;
			case Achievement.SEC_ALL_PERFECT : return 39;
			case Achievement.SEC_10_IN_ONE_GO : return 13;
			case Achievement.SEC_100_ITEMS_MATCHED : return 17;

			case Achievement.MAC_ALL_ANIMATIONS : return 22;
			case Achievement.MAC_FIND_COSMO : return 12;
			case Achievement.MAC_CAKE_10_TIMES : return 32;
			case Achievement.MAC_ALL_LEVEL : return 36;
			case Achievement.MAC_REMOVE_50_COMPONENTS : return 27;
			case Achievement.MAC_LIFT_BALLOON_10_TIMES : return 23;
			case Achievement.MAC_25_MACHINES : return 21;

			case Achievement.SRU_ALL_ANIMATIONS : return 26;
			case Achievement.SRU_FIND_COSMO : return 20;
			case Achievement.SRU_WALDI_25_TIMES : return 37;
			case Achievement.SRU_ALL_LEVEL : return 4;
			case Achievement.SRU_KNOCKOUT_10_TIMES : return 30;
			case Achievement.SRU_ALL_PERFECT : return 6;
			case Achievement.SRU_SERVE_100_TIMES : return 25;

			case Achievement.CBP_ALL_ANIMATIONS : return 15;
			case Achievement.CBP_FIND_COSMO : return 9;
			case Achievement.CBP_BUBBLES_50_TIMES : return 35;
			case Achievement.CBP_ALL_LEVEL : return 7;
			case Achievement.CBP_MISS_LAST_3_TIMES : return 28;
			case Achievement.CBP_PERFECT_LEVEL_4 : return 0;
			case Achievement.CBP_25_TIMES_FULL_COMBI : return 8;

			case Achievement.BLK_ALL_ANIMATIONS : return 18;
			case Achievement.BLK_COSMO_10_TIMES : return 33;
			case Achievement.BLK_TAKE_PHOTO_100_TIMES : return 38;
			case Achievement.BLK_ALL_LEVEL : return 1;
			case Achievement.BLK_LEVEL_4_UNDER_10_STEPS : return 41;
			case Achievement.BLK_25_TIMES_LEVEL_COMPLETE : return 29;
			case Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS : return 40;
			default : return 0;
		}
	}

	#endregion

	#region Pages

	/// <summary>
	/// Each position is a page anchor plus an offset. Example: PYB_ALL_ANIMATIONS gives (-371, 50)
	/// + (-2, -4) = (-373, 46). Unlisted achievements go to the origin.
	/// </summary>
	private Vector2 GetPagePosition(Achievement achievement)
	{
		switch(achievement)
		{
			case Achievement.PYB_ALL_ANIMATIONS : return PAGE_LEFT_TOP_LEFT + new Vector2 (-2, -4);
			case Achievement.PYB_COSMO_25_TIMES : return PAGE_LEFT_BOTTOM_LEFT + new Vector2 (0, -12);
			case Achievement.PYB_PUMPING_10_TIMES : return PAGE_LEFT_BOTTOM_RIGHT + new Vector2 (7, 1);
			case Achievement.PYB_ALL_LEVEL : return PAGE_RIGHT_TOP_LEFT + new Vector2 (6, 0);
			case Achievement.PYB_MISS_3_TIMES : return PAGE_RIGHT_BOTTOM_LEFT + new Vector2 (2, -4);
			case Achievement.PYB_7_IN_ONE_GO : return PAGE_RIGHT_TOP_RIGHT + new Vector2 (4, -8);
			case Achievement.PYB_100_ITEMS : return PAGE_RIGHT_BOTTOM_RIGHT + new Vector2 (2, 3);

			case Achievement.SEC_ALL_ANIMATIONS : return PAGE_LEFT_TOP_LEFT + new Vector2 (-6, 6);
			case Achievement.SEC_COSMO_3_TIMES : return PAGE_LEFT_BOTTOM_LEFT + new Vector2 (-2, 2);
			case Achievement.SEC_PATSCHULKE_5_TIMES : return PAGE_LEFT_BOTTOM_RIGHT + new Vector2 (5, -10);
			case Achievement.SEC_ALL_LEVEL : return PAGE_RIGHT_TOP_LEFT + new Vector2 (3, 3);
			case Achievement.SEC_ALL_PERFECT : return PAGE_RIGHT_TOP_RIGHT + new Vector2 (-5, 2);
			case Achievement.SEC_10_IN_ONE_GO : return PAGE_RIGHT_BOTTOM_LEFT + new Vector2 (3, -9);
			case Achievement.SEC_100_ITEMS_MATCHED : return PAGE_RIGHT_BOTTOM_RIGHT + new Vector2 (-7, 2);

			case Achievement.MAC_ALL_ANIMATIONS : return PAGE_LEFT_TOP_RIGHT + new Vector2 (12, 10);
			case Achievement.MAC_FIND_COSMO : return PAGE_LEFT_BOTTOM_LEFT + new Vector2 (-5, 0);
			case Achievement.MAC_CAKE_10_TIMES : return PAGE_LEFT_BOTTOM_RIGHT + new Vector2 (8, -3);
			case Achievement.MAC_ALL_LEVEL : return PAGE_RIGHT_TOP_LEFT + new Vector2 (1, -2);
			case Achievement.MAC_REMOVE_50_COMPONENTS : return PAGE_RIGHT_TOP_RIGHT + new Vector2 (-13, -1);
			case Achievement.MAC_LIFT_BALLOON_10_TIMES : return PAGE_RIGHT_BOTTOM_LEFT + new Vector2 (2, 5);
			case Achievement.MAC_25_MACHINES : return PAGE_RIGHT_BOTTOM_RIGHT + new Vector2 (-23, 5);

			case Achievement.SRU_ALL_ANIMATIONS : return PAGE_LEFT_TOP_LEFT + new Vector2 (-1, 9);
			case Achievement.SRU_FIND_COSMO : return PAGE_LEFT_BOTTOM_LEFT + new Vector2 (-1, 0);
			case Achievement.SRU_WALDI_25_TIMES : return PAGE_LEFT_BOTTOM_RIGHT + new Vector2 (2, 1);
			case Achievement.SRU_ALL_LEVEL : return PAGE_RIGHT_TOP_LEFT + new Vector2 (2, 0);
			case Achievement.SRU_KNOCKOUT_10_TIMES : return PAGE_RIGHT_TOP_RIGHT + new Vector2 (-12, 2);
			case Achievement.SRU_ALL_PERFECT : return PAGE_RIGHT_BOTTOM_LEFT + new Vector2 (2, -6);
			case Achievement.SRU_SERVE_100_TIMES : return PAGE_RIGHT_BOTTOM_RIGHT + new Vector2 (-11, 7);

			case Achievement.CBP_ALL_ANIMATIONS : return PAGE_LEFT_TOP_LEFT + new Vector2 (-4, 3);
			case Achievement.CBP_FIND_COSMO : return PAGE_LEFT_BOTTOM_LEFT + new Vector2 (-2, 0);
			case Achievement.CBP_BUBBLES_50_TIMES : return PAGE_LEFT_BOTTOM_RIGHT + new Vector2 (6, -3);
			case Achievement.CBP_ALL_LEVEL : return PAGE_RIGHT_TOP_LEFT + new Vector2 (-2, 2);
			case Achievement.CBP_MISS_LAST_3_TIMES : return PAGE_RIGHT_TOP_RIGHT + new Vector2 (-8, 12);
			case Achievement.CBP_PERFECT_LEVEL_4 : return PAGE_RIGHT_BOTTOM_LEFT + new Vector2 (-1, 1);
			case Achievement.CBP_25_TIMES_FULL_COMBI : return PAGE_RIGHT_BOTTOM_RIGHT + new Vector2 (-10, -4);

			case Achievement.BLK_ALL_ANIMATIONS : return PAGE_LEFT_TOP_RIGHT + new Vector2 (20, 10);
			case Achievement.BLK_COSMO_10_TIMES : return PAGE_LEFT_BOTTOM_LEFT + new Vector2 (-3, 1);
			case Achievement.BLK_TAKE_PHOTO_100_TIMES : return PAGE_LEFT_BOTTOM_RIGHT + new Vector2 (13, -8);
			case Achievement.BLK_ALL_LEVEL : return PAGE_RIGHT_TOP_LEFT + new Vector2 (1, 5);
			case Achievement.BLK_LEVEL_4_UNDER_10_STEPS : return PAGE_RIGHT_TOP_RIGHT + new Vector2 (-14, 5);
			case Achievement.BLK_25_TIMES_LEVEL_COMPLETE : return PAGE_RIGHT_BOTTOM_LEFT + new Vector2 (0, -11);
			case Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS : return PAGE_RIGHT_BOTTOM_RIGHT + new Vector2 (-13, 0);

			default : return Vector2.zero;
		}
	}

	#endregion
}
