/*
 * Shows a row of thumbnail stickers, one per achievement given to Init, which the player drags
 * onto the journal. Each sticker is built from a prefab under this transform and wired to the
 * handlers here. A press forwards the sticker to the journal. Drag start lifts its sprite 100 sort
 * orders and drag end drops it back. A drop within 100 units of the sticker's journal spot that
 * the journal accepts destroys the sticker and lays out the rest again; any other drop puts it
 * back where the drag began. Start must have found the Journal before the first press or drop.
 */
using UnityEngine;
using System.Collections.Generic;

public class JournalBar : MonoBehaviour
{
	#region Private Constants

	private const int TARGET_DISTANCE_THRESHOLD = 100;
	private const int MAXIMUM_STICKER_COUNT = 5;
	private const int STICKER_PADDING = 100;

	#endregion

	#region Public Properties

	public SpriteRenderer spriteBubble;
	public SpriteRenderer spriteMore;

	#endregion

	#region Private Properties

	/// <summary>
	/// Left end of the row; each further sticker sits STICKER_PADDING to the right.
	/// </summary>
	private Vector2 POSITION_START = new Vector2(-450, 335);

	private Journal journal;
	private List<Sticker> stickers;

	#endregion

	#region Init

	private void Start()
	{
		journal = FindObjectOfType<Journal>();
	}

	public void Init(List<Achievement> achievements)
	{
		CreateStickers(achievements);
	}

	private void CreateStickers(List<Achievement> achievements)
	{
		stickers = new List<Sticker>();

		int count = achievements.Count;
		for(int i = 0; i < count; i++)
		{
			stickers.Add(CreateSticker(i, achievements[i]));
		}

		AdjustStickers();
	}

	private Sticker CreateSticker(int index, Achievement achievement)
	{
		GameObject stickerGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Sticker"));
		stickerGameObject.name = "Thumb_" + achievement.ToString();
		stickerGameObject.transform.parent = transform;

		Sticker sticker = stickerGameObject.GetComponent<Sticker>();
		sticker.Init(achievement, Sticker.Type.THUMB);
		sticker.OnStickerClickEvent += OnStickerClickEvent;
		sticker.OnStickerDragStartEvent += OnStickerDragStartEvent;
		sticker.OnStickerDragEndEvent += OnStickerDragEndEvent;

		return sticker;
	}

	private void OnStickerClickEvent(Sticker sticker, TouchEvent e)
	{
		if(e == TouchEvent.DOWN)
		{
			journal.OnStickerClicked(sticker);
		}
	}

	private void OnStickerDragStartEvent(Sticker sticker)
	{
		SpriteRenderer spriteRenderer = sticker.sprite;
		// Lifted so the dragged thumb draws over its neighbours; the drag end handler subtracts
		// the same 100.
		spriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 100;
	}

	private void OnStickerDragEndEvent(Sticker sticker)
	{
		SpriteRenderer spriteRenderer = sticker.sprite;
		spriteRenderer.sortingOrder = spriteRenderer.sortingOrder - 100;

		// OnStickUp is only asked when the drop is close enough, because the && stops at the
		// distance test.
		if(Vector2.Distance(sticker.transform.position, sticker.posJournal) < TARGET_DISTANCE_THRESHOLD && journal.OnStickUp(sticker.achievement))
		{
			stickers.Remove(sticker);
			DestroyImmediate(sticker.gameObject);

			AdjustStickers();
		}
		else
		{
			MoveBack(sticker);
		}
	}

	#endregion

	#region Reset

	public void Reset()
	{
		foreach(Transform childTransform in transform)
		{
			Destroy(childTransform.gameObject);
		}
	}

	#endregion

	#region PlaceStickers

	private void AdjustStickers()
	{
		int count = stickers.Count;
		for(int i = 0; i < count; i++)
		{
			// Example: the third sticker, i = 2, lands at (-450 + 200, 335) = (-250, 335).
			stickers[i].transform.position = new Vector3(POSITION_START.x + (STICKER_PADDING * i), POSITION_START.y, 0);
			// With 7 stickers, more than 6, indices 0 to 4 show and 5 and 6 hide behind
			// spriteMore. With exactly 6, all six show and spriteMore stays off.
			stickers[i].gameObject.SetActive(count > MAXIMUM_STICKER_COUNT + 1 ? i < MAXIMUM_STICKER_COUNT : true);
		}

		spriteBubble.enabled = count > 0;
		spriteMore.enabled = count > MAXIMUM_STICKER_COUNT + 1;
	}

	#endregion

	#region Stickers

	private void MoveBack(Sticker sticker)
	{
		sticker.transform.position = sticker.posStart;
	}

	#endregion
}
