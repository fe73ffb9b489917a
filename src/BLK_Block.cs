using UnityEngine;
using System.Collections;

/// <summary>
/// This class specifies a vehicle block.
/// </summary>
[RequireComponent(typeof(AF2DCharacter))]
public class BLK_Block : MonoBehaviour
{
    /// <summary>
    /// The relative field position anchored at bottom left.
    /// </summary>
    public Vector2 fieldPosition { get; set; }

    /// <summary>
    /// The length of the vehicle in tiles.
    /// </summary>
    public int length { get; set; }

    /// <summary>
    /// The vehicle orientation.
    /// </summary>
    public Orientation orientation { get; set; }

    /// <summary>
    /// Whether to trigger level completed or not.
    /// </summary>
    public bool isTrigger;

    /// <summary>
    /// The vehicle exit direction.
    /// </summary>
    public Vector3 exit = Vector3.zero;

    /// <summary>
    /// The duration for which the vehicle moves to adjust its position.
    /// </summary>
    private const float ADJUST_POSITION_DURATION_SECONDS = 0.05f;

    /// <summary>
    /// The parent AF2DCharacter component.
    /// </summary>
    private AF2DCharacter character;

    /// <summary>
    /// The parent BLK_VehicleAnimation component.
    /// </summary>
    private BLK_VehicleAnimation vehicleAnimation;

    /// <summary>
    /// The parent BLK_Game component.
    /// </summary>
    private BLK_Game mother;

    /// <summary>
    /// The position of the block from the start to end of a drag event.
    /// </summary>
    private Vector3 posStart, posNew, posOffset, posDirection, posMin, posMax;

    /// <summary>
    /// A flag indicating whether we are in drag mode or not.
    /// </summary>
    private bool isDragMode;
	
    // =============================================================================

    /// <summary>
    /// Called after all other objects are created and just before rendering.
    /// </summary>
    private void Start()
    {
        if (character == null) { this.character = GetComponent<AF2DCharacter>(); }
        if (vehicleAnimation == null) { vehicleAnimation = GetComponent<BLK_VehicleAnimation>(); }

        // The first BLK_Game found in the scene is used; its field, tile size and running flag
        // drive every move.
        mother = Object.FindObjectOfType<BLK_Game>();

        InputManager.instance.OnClickEvent += OnClickEvent;
        InputManager.instance.OnMoveEvent += OnMoveEvent;
    }

    /// <summary>
    /// Called when the object is about to be destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (InputManager.instance != null)
        {
            InputManager.instance.OnClickEvent -= OnClickEvent;
            InputManager.instance.OnMoveEvent -= OnMoveEvent;
        }
    }

    /// <summary>
    /// Initializes this block properties.
    /// </summary>
    /// <param name="fieldPosition"> The relative field position anchored at bottom left. </param>
    /// <param name="length"> The length of the vehicle in tiles. </param>
    /// <param name="orientation"> The vehicle orientation. </param>
    /// <param name="exit"> The vehicle exit direction. </param>
    public void Init(Vector2 fieldPosition, int length, Orientation orientation, Vector3 exit)
    {
        this.fieldPosition = fieldPosition;
        this.length = length;
        this.orientation = orientation;
        this.exit = exit;

        // Scaling a drag delta by this axis keeps only the component along the vehicle's length.
        this.posDirection = (orientation == Orientation.HORIZONTAL ? Vector3.right : Vector3.up); // Constant, drag direction will never change.
        // Any non-zero exit makes this the vehicle that can leave the board and end the level.
        this.isTrigger = exit != Vector3.zero;

        this.character = GetComponent<AF2DCharacter>();
        vehicleAnimation = GetComponent<BLK_VehicleAnimation>();
    }
	
    /// <summary>
    /// Called when a click event is made.
    /// </summary>
    /// <param name="obj"> The object that caught the click. </param>
    /// <param name="e"> The touch event. </param>
	private void OnClickEvent(GameObject obj, TouchEvent e)
	{
        // Releasing a dragged vehicle snaps it to a tile before the drag state is recomputed
        // below.
        if (isDragMode && e == TouchEvent.UP)
		{
			StartCoroutine(AdjustPosition());
            vehicleAnimation.StopAnimation();
        }
		
		// Drag starts only on a press over a child of this block while the game runs; any other
		// event ends drag mode.
		isDragMode = mother.isRunning && obj != null && obj.transform.parent.name == name && e == TouchEvent.DOWN;
		
		if (isDragMode)
		{
			posStart = transform.position;
			// The move range is computed once per drag from the field at press time, so other
			// blocks must not move during a drag.
			CalcMoveRange();
            vehicleAnimation.StartAnimation();
		}
	}
	
    /// <summary>
    /// Called when a move event is made.
    /// </summary>
    /// <param name="posDelta"> The movement difference relative between drag-begin and drag-end. </param>
	private void OnMoveEvent(Vector3 posDelta)
	{
		if (!isDragMode) { return; }
		
        // posDelta is measured from drag start, so the new position is posStart plus the offset,
        // not an accumulation.
        posOffset = Vector3.Scale(posDelta, posDirection);
        if (posOffset == Vector3.zero) { return; }

        posNew = posStart + posOffset;
        transform.position = GetValidPosition(posOffset.normalized, posNew);
    }
	
    /// <summary>
    /// Makes sure the block is not colliding with other blocks.
    /// </summary>
    /// <param name="direction"> The direction of the vehicle. </param>
    /// <param name="posNew"> The new position. </param>
    private Vector3 GetValidPosition(Vector3 direction, Vector3 posNew)
	{
        // Only the limit in the direction of travel is applied; the sign of the offset from drag
        // start picks which.
        if (direction == Vector3.left)
        {
            return (posNew.x > posMin.x ? posNew : posMin);
        }
        else if (direction == Vector3.right)
        {
            return (posNew.x < posMax.x ? posNew : posMax);
        }
        else if (direction == Vector3.down)
        {
            return (posNew.y > posMin.y ? posNew : posMin);
        }
        else
        {
            return (posNew.y < posMax.y ? posNew : posMax);
        }
	}
	
	private void CalcMoveRange()
	{
		int x, y;
        if (orientation == Orientation.HORIZONTAL)
		{
			x = (int)fieldPosition.x;
			// Walks left while tiles are empty; with a left exit it may go to -length, fully off
			// the board.
			while (
				x - 1 >= (exit == Vector3.left ? -length : 0) && // Exit left
				(x <= 0 || mother.field[x - 1, (int)fieldPosition.y] == BLK_Game.FieldState.FREE))
			{
				x--;
			}
			// The stored position is the vehicle's centre: left edge plus half its length. For x =
			// 2, tile width 1, xMin -3, length 2: 2 - 3 + 1 = 0.
			posMin = new Vector3 (x * mother.tileSize.x + mother.fieldRect.xMin + length * mother.tileSize.x * .5f, transform.position.y, transform.position.z);

			x = (int)fieldPosition.x;
			while (
				x + (length - 1) + 1 < (exit == Vector3.right ? mother.columns + (length) : mother.columns) && // Exit right
				(x + (length - 1) >= mother.columns - 1 || mother.field[x + (length - 1) + 1, (int)fieldPosition.y] == BLK_Game.FieldState.FREE))
			{
				x++;
			}	
			posMax = new Vector3 (x * mother.tileSize.x + mother.fieldRect.xMin + length * mother.tileSize.x * .5f, transform.position.y, transform.position.z);
		}
		else
		{
			y = (int)fieldPosition.y;
			while (
				y - 1 >= (exit == Vector3.down ? -length : 0) && // Exit down
				(y <= 0 || mother.field[(int)fieldPosition.x, y - 1] == BLK_Game.FieldState.FREE))
			{
				y--;
			}
			// Height uses tileSize.y for the half-length offset here, matching AdjustPosition, so
			// both must change together.
			posMin = new Vector3 (transform.position.x, y * mother.tileSize.y + mother.fieldRect.yMin + length * mother.tileSize.y * .5f, transform.position.z);

			y = (int)fieldPosition.y;
			while (
				y + (length - 1) + 1 < (exit == Vector3.up ? mother.rows + (length) : mother.rows) && // Exit up
				(y + (length - 1) >= mother.rows - 1 || mother.field[(int)fieldPosition.x, y + (length - 1) + 1] == BLK_Game.FieldState.FREE))
			{
				y++;
			}
			posMax = new Vector3 (transform.position.x, y * mother.tileSize.y + mother.fieldRect.yMin + length * mother.tileSize.y * .5f, transform.position.z);
		}
	}

    /// <summary>
    /// Adjusts the position of this vehicle to match the proper field tile.
    /// </summary>
	private IEnumerator AdjustPosition()
	{
		// Input stays off until the snap finishes, so no new drag starts mid-animation.
		InputManager.instance.isInputEnabled = false;

		Vector3 posStart = transform.position;
        // Converts the centre back to the fractional tile index of the vehicle's back end.
        float posFieldOffset = (orientation == Orientation.HORIZONTAL
            ? (transform.position.x - length * mother.tileSize.x * 0.5f - mother.fieldRect.xMin) / mother.tileSize.x
            : (transform.position.y - length * mother.tileSize.y * 0.5f - mother.fieldRect.yMin) / mother.tileSize.y);

		// Rounding snaps to the nearest tile; 2.4 tiles from the start moves by 2.
		float posFieldShift = (orientation == Orientation.HORIZONTAL
            ? Mathf.Round(posFieldOffset - fieldPosition.x)
            : Mathf.Round(posFieldOffset - fieldPosition.y));

		fieldPosition = (orientation == Orientation.HORIZONTAL
            ? new Vector2(fieldPosition.x + posFieldShift, fieldPosition.y)
            : new Vector2(fieldPosition.x, fieldPosition.y + posFieldShift));

		// Any part beyond the board edge counts as leaving it; CalcMoveRange lets only exit
		// vehicles get there.
		bool isLevelComplete = (orientation == Orientation.HORIZONTAL
            ? fieldPosition.x < 0 || fieldPosition.x + (length - 1) >= mother.columns
            : fieldPosition.y < 0 || fieldPosition.y + (length - 1) >= mother.rows);
		
		if (isLevelComplete)
		{
			if (orientation == Orientation.HORIZONTAL)
			{
				// A completing vehicle is placed fully off board on its exit side.
				fieldPosition = new Vector2(exit == Vector3.left ? -length : mother.columns, fieldPosition.y);
			}
			else
			{
				fieldPosition = new Vector2((fieldPosition.x), exit == Vector3.down ? -length : mother.rows);
			}
		}
		
		Vector3 posEnd = (orientation == Orientation.HORIZONTAL
            ? new Vector3(mother.fieldRect.xMin + fieldPosition.x * mother.tileSize.x + length * mother.tileSize.x * 0.5f, transform.position.y, transform.position.z)
            : new Vector3(transform.position.x, mother.fieldRect.yMin + fieldPosition.y * mother.tileSize.y + length * mother.tileSize.y * .5f, transform.position.z));
		
		for (float t = 0f; t < ADJUST_POSITION_DURATION_SECONDS; )
		{
			yield return new WaitForFixedUpdate();
			t += Time.deltaTime;
			float n = t / ADJUST_POSITION_DURATION_SECONDS;
            // The square root eases out, moving fast at first and slowing near the tile.
            transform.position = Vector3.Lerp(posStart, posEnd, Mathf.Sqrt(n));
        }

        // Set exactly at the end since the loop's last step can overshoot or stop short.
        transform.position = posEnd;
		
		// The game is told only when the tile index changed, so dropping a block where it started
		// does nothing.
		if (posFieldShift != 0)
		{
			mother.OnBlockMoved(this, isLevelComplete);
		}
		
		InputManager.instance.isInputEnabled = true;
	}
}
