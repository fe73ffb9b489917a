/*
 * Runs a sliding-block puzzle on a 7 by 5 tile grid. LoadLevel clears the old board, builds one of
 * the fixed layouts through CreateBlock and SetExit, then calls the base handler. A FieldState
 * grid marking the cells covered by blocks is rebuilt from the block list after each placement and
 * after each move that leaves the level unfinished. OnBlockMoved counts moves, and OnLevelComplete
 * turns those counts and completions into achievement progress saved through AchievementHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BLK_Game : Game {
    public enum FieldState {
        FREE,
        BLOCKED
    }

    [HideInInspector] public int rows = 5;
    [HideInInspector] public int columns = 7;
    public GameObject blockPlayer;
    public GameObject[] blocksSmall;
    public GameObject[] blocksMedium;
    public GameObject[] blocksLarge;
    public SpriteRenderer[] spritesExit;

    private BLK_HintArrow hintArrow;
    public FieldState[,] field;
    private List<BLK_Block> blocks;
    private int moveCount;

    public int width { get; set; }
    public int height { get; set; }
    public Vector2 tileSize { get; set; }
    /* The Rect that covers the area where the game is drawn (affected by screen resolution) */
    public Rect fieldRect { get; set; }

    public override GameType GetGameType() {
        return GameType.BLK;
    }

    public override void Start() {
        // At 122 per tile the board is 854 by 610 units and tileSize is (122, 122); width /
        // columns is integer division, so tiles come out as whole units.
        float tileMaxSize = 122f;
        width = (int)(columns * tileMaxSize);
        height = (int)(rows * tileMaxSize);
        tileSize = new Vector2(width / columns, height / rows);

        var topOffset = new Vector2(-1, -25);
        // fieldRect is centred on the scene centre and shifted by topOffset; its xMin/yMin corner
        // is the origin that CreateBlock measures tile positions from.
        fieldRect = new Rect(
            ScreenManager.instance.sceneCenter.x - width / 2f + topOffset.x,
            ScreenManager.instance.sceneCenter.y - height / 2f + topOffset.y, width, height);

        hintArrow = FindObjectOfType<BLK_HintArrow>();

        // CreateBlock and SetExit read fieldRect, tileSize and hintArrow, so these are set before
        // the base start-up runs.
        base.Start();

        achievementLocalValues[Achievement.BLK_25_TIMES_LEVEL_COMPLETE] = AchievementHelper.GetAchievementValue(Achievement.BLK_25_TIMES_LEVEL_COMPLETE);
        achievementLocalValues[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS] = AchievementHelper.GetAchievementValue(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS);
    }

    public override void LoadLevel(int level) {
        Reset();

        // Loading level 0 resets the saved step total for the all-levels-under-50 achievement, so
        // the total sums only levels completed since the first level was last loaded.
        if (!achievementMap[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS] && level == 0) {
            achievementLocalValues[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS] = 0;
            AchievementHelper.SetAchievementValue(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS, achievementLocalValues[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS]);
        }

        CreateLevel(level);

        base.LoadLevel(level);
    }

    public override void OnStart() {
        base.OnStart();
    }

    public override void OnResume() {
        base.OnResume();
    }

    public override void OnPause() {
        base.OnPause();
    }

    public override void OnInactivity(float seconds) {
        var triggerBlock = blocks.Where(b => b.isTrigger).FirstOrDefault();

        // The % test holds only at exact multiples of INACTIVITY_SECONDS, so the downward
        // indicator 200 units above the first trigger block and the 3-second arrow blink repeat
        // once per interval; with no trigger block nothing is shown.
        if (seconds % INACTIVITY_SECONDS == 0 && triggerBlock != null) {
            CreateActionIndicator(0, triggerBlock.transform.position + new Vector3(0, 200, 0), Vector3.down, 3);
            hintArrow.Blink(3);
        }

        base.OnInactivity(seconds);
    }

    public override void OnLevelComplete() {
        if (!achievementMap[Achievement.BLK_ALL_LEVEL] && currentLevel == 4) {
            OnAchieve(Achievement.BLK_ALL_LEVEL);
        }
        if (!achievementMap[Achievement.BLK_25_TIMES_LEVEL_COMPLETE]) {
            // Every completion, replays included, adds one and is saved; the achievement fires at
            // 25.
            achievementLocalValues[Achievement.BLK_25_TIMES_LEVEL_COMPLETE]++;
            AchievementHelper.SetAchievementValue(Achievement.BLK_25_TIMES_LEVEL_COMPLETE, achievementLocalValues[Achievement.BLK_25_TIMES_LEVEL_COMPLETE]);
            if (achievementLocalValues[Achievement.BLK_25_TIMES_LEVEL_COMPLETE] >= 25) {
                OnAchieve(Achievement.BLK_25_TIMES_LEVEL_COMPLETE);
            }
        }
        // currentLevel 3 is the fourth layout in the zero-based switch; the strict test means 9
        // moves qualify and 10 do not.
        if (!achievementMap[Achievement.BLK_LEVEL_4_UNDER_10_STEPS] && currentLevel == 3 && moveCount < 10) {
            OnAchieve(Achievement.BLK_LEVEL_4_UNDER_10_STEPS);
        }
        if (!achievementMap[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS]) {
            // Each completion adds its moveCount to the running total; at level 4 the total must
            // be under 50, e.g. 6 + 9 + 11 + 12 + 10 = 48 earns it, and replayed levels add their
            // moves too.
            achievementLocalValues[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS] += moveCount;
            AchievementHelper.SetAchievementValue(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS, achievementLocalValues[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS]);

            if (currentLevel == 4 && achievementLocalValues[Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS] < 50) {
                OnAchieve(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS);
            }
        }

        base.OnLevelComplete();
    }

    public override void OnLevelFailed() {
        base.OnLevelFailed();
    }

    public void OnBlockMoved(BLK_Block block, bool isLevelComplete) {
        // Raised before the completion check, so the finishing move counts in OnLevelComplete.
        moveCount++;

        if (isLevelComplete) {
            OnLevelComplete();
        } else {
            Invalidate();
        }
    }

    /// <summary>
    /// Rebuilds occupancy from scratch: each block marks length cells from its truncated
    /// fieldPosition, along x when horizontal and along y when vertical, e.g. vertical length 2 at
    /// (3, 3) marks (3, 3) and (3, 4). A block reaching past the columns-by-rows array throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void Invalidate() {
        ClearField();

        foreach (var block in blocks) {
            for (int i = 0; i < block.length; i++) {
                if (block.orientation == Orientation.HORIZONTAL) {
                    field[(int)block.fieldPosition.x + i, (int)block.fieldPosition.y] = FieldState.BLOCKED;
                } else {
                    field[(int)block.fieldPosition.x, (int)block.fieldPosition.y + i] = FieldState.BLOCKED;
                }
            }
        }
    }

    private void Reset() {
        field = new FieldState[this.columns, this.rows];
        blocks = new List<BLK_Block>();

        // Destroying every child removes the previous level's blocks; Unity carries out Destroy
        // after the current update, so the old objects linger until then.
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }

        moveCount = 0;
    }

    private void ClearField() {
        for (int x = 0; x < this.columns; x++) {
            for (int y = 0; y < this.rows; y++) {
                this.field[x, y] = FieldState.FREE;
            }
        }
    }

    private void CreateBlock(int index, Vector2 pos, int length, Orientation orientation, Vector3 exit, int type = -1) {
        // Blocks given Vector3.zero get a random direction along their own axis with even odds;
        // Init still receives the original exit, so this only sets the sprite's facing.
        var exitDir = exit != Vector3.zero ? exit :
                     orientation == Orientation.HORIZONTAL ? (UnityEngine.Random.value <= 0.5 ? Vector3.left : Vector3.right) :
                                                             (UnityEngine.Random.value <= 0.5 ? Vector3.up : Vector3.down);

        // Length 2 uses blocksSmall, 3 uses blocksMedium and any other length blocksLarge; index 0
        // always uses blockPlayer, and type -1 picks a random prefab from the chosen set.
        var prefab = length == 2 ? blocksSmall : length == 3 ? blocksMedium : blocksLarge;
        var newObj = (GameObject)Instantiate(
            index == 0 ? blockPlayer : (type == -1 ? prefab[UnityEngine.Random.Range(0, prefab.Length)] : prefab[type]),
            new Vector3(fieldRect.xMin + (pos.x * tileSize.x), fieldRect.yMin + (pos.y * tileSize.y), 0),
            Quaternion.identity);

        // Index 3 gives "Block_03"; indexes of 10 and above are not padded.
        newObj.name = "Block_" + (index < 10 ? "0" : string.Empty) + index;
        newObj.transform.parent = this.transform;

        // The spawn point is the corner of the first tile; this shift centres the pivot on the
        // block's span, e.g. length 2 facing up or down adds (61, 122). tileSize.x serves both
        // axes since tiles are square.
        if (exitDir == Vector3.up || exitDir == Vector3.down) {
            newObj.transform.localPosition += new Vector3(tileSize.x * 0.5f, length * tileSize.x * 0.5f, 0);
        } else if (exitDir == Vector3.left || exitDir == Vector3.right) {
            newObj.transform.localPosition += new Vector3(length * tileSize.x * 0.5f, tileSize.x * 0.5f, 0);
            // Facing by exit: down keeps 0 degrees, right 90, up 180 and left 270, the left case
            // overriding the 90 set here.
            newObj.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        }

        if (exitDir == Vector3.left) {
            newObj.transform.rotation = Quaternion.AngleAxis(270, Vector3.forward);
        }
        if (exitDir == Vector3.up) {
            newObj.transform.rotation = Quaternion.AngleAxis(180, Vector3.forward);
        }

        BLK_Block block = newObj.AddComponent<BLK_Block>();
        block.Init(pos, length, orientation, exit);
        this.blocks.Add(block);

        Invalidate();
    }

    private void CreateBackground() {
        var background = MeshHelper.CreateSimplePlane(fieldRect);
        background.transform.position = new Vector3(fieldRect.xMin, fieldRect.yMin, 10);
        background.transform.parent = this.transform;
        background.name = "Background";

        Material blackAlphaMat = Resources.Load("Materials/BlackAlpha") as Material;
        background.GetComponent<Renderer>().material = blackAlphaMat;
        background.GetComponent<Renderer>().sortingLayerName = "Background";
        background.GetComponent<Renderer>().sortingOrder = 0;
    }

    /// <summary>
    /// Shows only the exit sprite at position index and hides the rest; an out-of-range index hides
    /// all. The hint arrow moves to index tiles along its parent's x, e.g. index 3 gives x = 366.
    /// </summary>
    private void SetExit(int index) {
        var count = spritesExit.Length;

        for (int i = 0; i < count; i++) {
            spritesExit[i].enabled = i == index;
        }

        hintArrow.transform.localPosition = new Vector3(index * tileSize.x, 0, 0);
    }

    #region level creation
    /// <summary>
    /// Every layout places block 0, the player, vertically over rows 3 and 4 with a downward exit,
    /// and calls SetExit with its column. Type numbers index the prefab arrays, needing at least 7
    /// small, 6 medium and 3 large prefabs. Unlisted levels get only the player.
    /// </summary>
    private void CreateLevel(int level) {
        switch (level) {
            case 0:
                CreateBlock(0, new Vector2(3, 3), 2, Orientation.VERTICAL, Vector3.down);
                CreateBlock(1, new Vector2(0, 0), 2, Orientation.VERTICAL, Vector3.zero, 6);
                CreateBlock(2, new Vector2(5, 0), 2, Orientation.HORIZONTAL, Vector3.zero, 3);
                SetExit(3);
                break;
            case 1:
                CreateBlock(0, new Vector2(3, 3), 2, Orientation.VERTICAL, Vector3.down);
                CreateBlock(1, new Vector2(1, 1), 2, Orientation.VERTICAL, Vector3.zero, 5);
                CreateBlock(2, new Vector2(6, 3), 2, Orientation.VERTICAL, Vector3.zero, 3);
                CreateBlock(3, new Vector2(2, 0), 3, Orientation.HORIZONTAL, Vector3.zero, 5);
                CreateBlock(4, new Vector2(2, 2), 3, Orientation.HORIZONTAL, Vector3.zero, 1);
                SetExit(3);
                break;
            case 2:
                CreateBlock(0, new Vector2(4, 3), 2, Orientation.VERTICAL, Vector3.down);
                CreateBlock(1, new Vector2(0, 0), 2, Orientation.HORIZONTAL, Vector3.zero, 4);
                CreateBlock(2, new Vector2(2, 2), 2, Orientation.VERTICAL, Vector3.zero, 1);
                CreateBlock(3, new Vector2(6, 2), 2, Orientation.VERTICAL, Vector3.zero, 6);
                CreateBlock(4, new Vector2(0, 4), 3, Orientation.HORIZONTAL, Vector3.zero, 5);
                CreateBlock(5, new Vector2(1, 1), 3, Orientation.VERTICAL, Vector3.zero, 1);
                CreateBlock(6, new Vector2(3, 1), 4, Orientation.HORIZONTAL, Vector3.zero, 0);
                SetExit(4);
                break;
            case 3:
                CreateBlock(0, new Vector2(0, 3), 2, Orientation.VERTICAL, Vector3.down);
                CreateBlock(1, new Vector2(1, 4), 2, Orientation.HORIZONTAL, Vector3.zero, 5);
                CreateBlock(2, new Vector2(0, 2), 2, Orientation.HORIZONTAL, Vector3.zero, 4);
                CreateBlock(3, new Vector2(2, 2), 2, Orientation.VERTICAL, Vector3.zero, 2);
                CreateBlock(4, new Vector2(5, 0), 2, Orientation.VERTICAL, Vector3.zero, 3);
                CreateBlock(5, new Vector2(6, 3), 2, Orientation.VERTICAL, Vector3.zero, 6);
                CreateBlock(6, new Vector2(0, 1), 3, Orientation.HORIZONTAL, Vector3.zero, 1);
                CreateBlock(7, new Vector2(3, 1), 3, Orientation.VERTICAL, Vector3.zero, 2);
                CreateBlock(8, new Vector2(0, 0), 4, Orientation.HORIZONTAL, Vector3.zero, 1);
                CreateBlock(9, new Vector2(4, 0), 4, Orientation.VERTICAL, Vector3.zero, 2);
                SetExit(0);
                break;
            case 4:
                CreateBlock(0, new Vector2(2, 3), 2, Orientation.VERTICAL, Vector3.down);
                CreateBlock(1, new Vector2(4, 2), 2, Orientation.VERTICAL, Vector3.zero, 3);
                CreateBlock(2, new Vector2(0, 1), 2, Orientation.VERTICAL, Vector3.zero, 4);
                CreateBlock(3, new Vector2(1, 2), 3, Orientation.HORIZONTAL, Vector3.zero, 4);
                CreateBlock(4, new Vector2(1, 0), 3, Orientation.HORIZONTAL, Vector3.zero, 0);
                CreateBlock(5, new Vector2(5, 3), 2, Orientation.VERTICAL, Vector3.zero, 6);
                CreateBlock(6, new Vector2(3, 4), 2, Orientation.HORIZONTAL, Vector3.zero, 1);
                CreateBlock(7, new Vector2(6, 0), 4, Orientation.VERTICAL, Vector3.zero, 2);
                SetExit(2);
                break;
            default:
                CreateBlock(0, new Vector2(3, 3), 2, Orientation.VERTICAL, Vector3.down);
                SetExit(3);
                break;
        }
    }
    #endregion
}
