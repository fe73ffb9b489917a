/*
 * Runs a puzzle in which the player drags machine parts from a side panel onto a square playfield,
 * then flips a switch to run the chain reaction. Start sizes the field against the right edge of
 * the native screen, collects the template components already in the scene and hooks the switch.
 * LoadLevel clears the old clones, and CreateLevel clones templates and links each part's
 * counterPart to the next one in the chain. Components call back through OnActivationSuccessful,
 * OnActivationFailed, OnBackToPanel and OnMachineComplete, which update achievement counters and
 * finish the level. SetActive keeps the running flag, input, the switch sprites and
 * OnMachineStateEvent listeners in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MAC_Game : Game {
    /// <summary>
    /// Signature for OnMachineStateEvent, which SetActive raises with the new running state each
    /// time it runs.
    /// </summary>
    public delegate void OnActiveListener(bool isActive);
    public const string SOUND_SWITCH = "Switch";
    public const string SOUND_POSITION = "Position";
    public const int ROWS = 6;
    public const int COLUMNS = 6;
    /// <summary>
    /// Each row is an x,y world position where a draggable part starts on the panel.
    /// CreateComponent indexes it by panelSlot, so the valid slots are 0 to 7.
    /// </summary>
    private float[,] PANEL_SLOTS;
    /// <summary>
    /// Template instances found in the scene at Start. CreateComponent clones the first one whose
    /// type matches.
    /// </summary>
    public List<MAC_Component> components { get; private set; }
    /// <summary>
    /// A square with a side equal to the scene height, set in Start.
    /// </summary>
    public Rect fieldRect { get; private set; }
    public Vector2 tileSize { get; private set; }
    public AF2DCharacter characterSwitch;
    private SpriteRenderer spriteSwitchOn;
    private SpriteRenderer spriteSwitchOff;
    /// <summary>
    /// True while the machine runs. SetActive turns player input off for that time.
    /// </summary>
    public bool isActive { get; private set; }
    public event OnActiveListener OnMachineStateEvent;

    public override GameType GetGameType() {
        return GameType.MAC;
    }
    public override void Start() {
        PANEL_SLOTS = new float[,] { {-410, 215}, {-330, 175}, {-405, 115}, {-365, 0}, {-325, -90}, {-400, -180}, {-310, -240}, {-385, -285} };
        // The field's left edge is the native right edge minus the scene height, so the square
        // sits flush right. For example, with native xMin -500, native width 1000 and scene height
        // 700, x = -500 + 1000 - 700 = -200, and the field spans -200 to 500.
        fieldRect = new Rect(Singleton<ScreenManager>.instance.sceneRectNative.xMin + Singleton<ScreenManager>.instance.sceneRectNative.width - Singleton<ScreenManager>.instance.sceneRect.height, Singleton<ScreenManager>.instance.sceneRect.yMin, Singleton<ScreenManager>.instance.sceneRect.height, Singleton<ScreenManager>.instance.sceneRect.height);
        // Each tile is a sixth of the field on both axes, so a 700-unit field gives tiles of about
        // 116.7. Abs keeps the size positive if the rect's extent is negative.
        tileSize = new Vector2(Mathf.Abs(fieldRect.width / COLUMNS), Mathf.Abs(fieldRect.height / ROWS));

        // CreateComponent reads this list, so it has to be filled before any level is built.
        components = FindObjectsOfType<MAC_Component>().ToList();
        SpriteRenderer[] sprites = characterSwitch.GetComponentsInChildren<SpriteRenderer>();
        // The match is on lowercase names containing "_on" and "_off". SetActive writes to both
        // sprites, so the switch needs a child sprite of each kind.
        spriteSwitchOn = sprites.Where(s => s.name.ToLower().Contains("_on")).FirstOrDefault();
        spriteSwitchOff = sprites.Where(s => s.name.ToLower().Contains("_off")).FirstOrDefault();

        // OnDestroy removes this subscription.
        characterSwitch.OnClickEvent += OnClickEvent;

        base.Start();
    }
    public override void OnDestroy() {
        // Skips unsubscribing when the switch reference is unassigned or already destroyed.
        if (characterSwitch != null) {
            characterSwitch.OnClickEvent -= OnClickEvent;
        }

        base.OnDestroy();
    }
    private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
        // Only the release of a touch on the switch counts, so one tap flips the state once.
        if (character == characterSwitch && e == TouchEvent.UP) {
            isActive = !isActive;
            SetActive(isActive);

            Singleton<SoundManager>.instance.Play(SOUND_SWITCH);
        }
    }
    public override void LoadLevel(int level) {
        // Reset runs first, so the previous level's clones and any pending failure routine are
        // gone before the new parts are parented here.
        Reset();
        CreateLevel(level);

        base.LoadLevel(level);
    }
    public override void OnStart() {
        base.OnStart();
        // Reloads the persisted counters so progress carries across sessions.
        achievementLocalValues[Achievement.MAC_25_MACHINES] = AchievementHelper.GetAchievementValue(Achievement.MAC_25_MACHINES);
        achievementLocalValues[Achievement.MAC_REMOVE_50_COMPONENTS] = AchievementHelper.GetAchievementValue(Achievement.MAC_REMOVE_50_COMPONENTS);
        achievementLocalValues[Achievement.MAC_LIFT_BALLOON_10_TIMES] = AchievementHelper.GetAchievementValue(Achievement.MAC_LIFT_BALLOON_10_TIMES);
    }
    public override void OnResume() {
        base.OnResume();
    }
    public override void OnPause() {
        base.OnPause();
    }
    public override void OnInactivity(float seconds) {
        base.OnInactivity(seconds);
    }
    public override void OnLevelComplete() {
        // CreateLevel builds levels 0 to 4, so completing level 4 grants the all-levels
        // achievement.
        if (!achievementMap[Achievement.MAC_ALL_LEVEL] && currentLevel == 4) {
            OnAchieve(Achievement.MAC_ALL_LEVEL);
        }
        // Counter pattern used in this method and the two that follow: bump the local value,
        // persist it at once, and unlock at the threshold. For example, 24 stored completions plus
        // this one reach 25 and unlock. The achievementMap check stops counting once the
        // achievement is earned.
        if (!achievementMap[Achievement.MAC_25_MACHINES]) {
            achievementLocalValues[Achievement.MAC_25_MACHINES]++;
            AchievementHelper.SetAchievementValue(Achievement.MAC_25_MACHINES, achievementLocalValues[Achievement.MAC_25_MACHINES]);
            if (achievementLocalValues[Achievement.MAC_25_MACHINES] >= 25) {
                OnAchieve(Achievement.MAC_25_MACHINES);
            }
        }

        base.OnLevelComplete();
    }
    public override void OnLevelFailed() {
        base.OnLevelFailed();
    }
    /// <summary>
    /// Each part returned to the panel adds one toward the 50-removal achievement.
    /// </summary>
    public void OnBackToPanel(MAC_Component component) {
        if (!achievementMap[Achievement.MAC_REMOVE_50_COMPONENTS]) {
            achievementLocalValues[Achievement.MAC_REMOVE_50_COMPONENTS]++;
            AchievementHelper.SetAchievementValue(Achievement.MAC_REMOVE_50_COMPONENTS, achievementLocalValues[Achievement.MAC_REMOVE_50_COMPONENTS]);
            if (achievementLocalValues[Achievement.MAC_REMOVE_50_COMPONENTS] >= 50) {
                OnAchieve(Achievement.MAC_REMOVE_50_COMPONENTS);
            }
        }
    }
    public void OnActivationSuccessful(MAC_Component component) {
        Debug.Log("OnActivationSuccessful: " + component.name + " --> " + component.counterPart.name);

        // Only successful balloon activations count toward the lift achievement.
        if (component.type == MAC_Component.Type.BALLOON && !achievementMap[Achievement.MAC_LIFT_BALLOON_10_TIMES]) {
            achievementLocalValues[Achievement.MAC_LIFT_BALLOON_10_TIMES]++;
            AchievementHelper.SetAchievementValue(Achievement.MAC_LIFT_BALLOON_10_TIMES, achievementLocalValues[Achievement.MAC_LIFT_BALLOON_10_TIMES]);
            if (achievementLocalValues[Achievement.MAC_LIFT_BALLOON_10_TIMES] >= 10) {
                OnAchieve(Achievement.MAC_LIFT_BALLOON_10_TIMES);
            }
        }
    }
    public void OnActivationFailed(MAC_Component component) {
        // counterPart can be null on failure, so the log guards it here. The success log above
        // does not.
        Debug.Log("OnActivationFailed: " + component.name + " --> " + (component.counterPart != null ? component.counterPart.name : "null"));

        // The machine keeps running for three seconds before the routine switches it off and plays
        // the losing sound.
        StartCoroutine(OnActivationFailedRoutine());
    }
    public void OnMachineComplete() {
        Debug.Log("OnMachineComplete");

        // Stops the machine and restores input before the completion logic runs.
        SetActive(false);
        OnLevelComplete();
    }
    private void Reset() {
        SetActive(false);

        // Cancels a pending failure routine, which would otherwise switch the machine off and play
        // the lose sound after the new level loads.
        StopAllCoroutines();
        // Removes every child, including the clones CreateComponent parents here. Unity's Destroy
        // takes effect at the end of the frame, so the old objects still exist while CreateLevel
        // runs in the same frame.
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
    }
    private void SetActive(bool isActive) {
        this.isActive = isActive;
        // Input is disabled while running, so parts cannot be dragged mid-run.
        Singleton<InputManager>.instance.isInputEnabled = !isActive;
        spriteSwitchOn.enabled = isActive;
        spriteSwitchOff.enabled = !isActive;
        // Skips raising the event when nothing is subscribed.
        if (OnMachineStateEvent != null) {
            OnMachineStateEvent(isActive);
        }
    }
    private void CreateNativeScreenOverlay() {
        // A plane covering the native screen rect, pushed back to z 10 and drawn on the Background
        // layer at order 1 with a black alpha material.
        GameObject overlay = MeshHelper.CreateSimplePlane(Singleton<ScreenManager>.instance.sceneRectNative);
        overlay.transform.position = new Vector3(Singleton<ScreenManager>.instance.sceneRectNative.xMin, Singleton<ScreenManager>.instance.sceneRectNative.yMin, 10);
        overlay.transform.parent = transform;
        overlay.name = "NativeScreenOverlay";
        Material blackAlphaMaterial = Resources.Load("Materials/BlackAlpha") as Material;
        overlay.GetComponent<Renderer>().material = blackAlphaMaterial;
        overlay.GetComponent<Renderer>().sortingLayerName = "Background";
        overlay.GetComponent<Renderer>().sortingOrder = 1;
    }
    /// <summary>
    /// Clones the first template of the given type. Draggable parts spawn at
    /// PANEL_SLOTS[panelSlot]. Fixed parts spawn at the field origin plus tileSize times
    /// fieldPosition; for example, with 116.7 tiles, (3, 5) lands 350 and 583.5 units from the
    /// origin. panelSlot is read only for draggable parts, so -1 is harmless for fixed ones. The
    /// clone is created unrotated, and rotation goes to Init.
    /// </summary>
    private MAC_Component CreateComponent(int id, int level, MAC_Component.Type type, bool isDragable, bool isSelfTrigger, Vector2 fieldPosition, Quaternion rotation, int panelSlot = -1) {
        MAC_Component component = components.Where(c => c.type == type).FirstOrDefault();
        GameObject componentGO = (GameObject)Instantiate(component.gameObject, isDragable ? new Vector3(PANEL_SLOTS[panelSlot, 0], PANEL_SLOTS[panelSlot, 1]) : new Vector3(fieldRect.x + tileSize.x * fieldPosition.x, fieldRect.y + tileSize.y * fieldPosition.y), Quaternion.identity);
        // Template name plus a two-digit id: id 3 gives "_03" and id 10 gives "_10".
        componentGO.name = component.name + "_" + (id < 10 ? "0" : string.Empty) + id;
        componentGO.transform.parent = transform;
        // Re-points the variable from the template to the new clone's component.
        component = componentGO.GetComponent<MAC_Component>();
        // fieldPosition (-1, -1) is passed for parts that have no field target.
        component.Init(id, level, isDragable, isSelfTrigger, fieldPosition, rotation);
        return component;
    }
    /// <summary>
    /// Builds one of levels 0 to 4, and any other value creates nothing. Parts whose isSelfTrigger
    /// is true start the chain, and each counterPart assignment names the next link. In level 0 the
    /// chain is candle, steam engine, elastic band, luggage strap. Parts left out of the links,
    /// like the weight and magnet here, have no field target (-1, -1).
    /// </summary>
    private void CreateLevel(int level) {
        if (level == 0) {
            MAC_Component LS = CreateComponent(0, 0, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(3, 5), Quaternion.identity);
            MAC_Component C = CreateComponent(1, 0, MAC_Component.Type.CANDLE, true, true, new Vector2(3, 1), Quaternion.identity, 1);
            MAC_Component SE = CreateComponent(2, 0, MAC_Component.Type.STEAM_ENGINE, true, false, new Vector2(3, 3), Quaternion.identity, 3);
            MAC_ElasticBand EB = this.CreateComponent(3, 0, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 6) as MAC_ElasticBand;
            MAC_Component W = CreateComponent(4, 0, MAC_Component.Type.WEIGHT, true, false, new Vector2(-1, -1), Quaternion.identity, 0);
            MAC_Component M = CreateComponent(5, 0, MAC_Component.Type.MAGNET, true, false, new Vector2(-1, -1), Quaternion.identity, 5);

            C.counterPart = SE;
            SE.counterPart = EB;
            EB.counterPart = LS;
            // In every level, each elastic band gets the part that links into it as its
            // pre-layered part.
            EB.SetPreLayeredPart(SE);
        }
        else if (level == 1) {
            MAC_Component BA = CreateComponent(0, 1, MAC_Component.Type.BALLOON, true, true, new Vector2(4.64f, 0.9f), Quaternion.identity, 1);
            MAC_Component CH = CreateComponent(1, 1, MAC_Component.Type.CHEESE, true, false, new Vector2(4.62f, 0.67f), Quaternion.identity, 6);
            MAC_Board B = this.CreateComponent(2, 1, MAC_Component.Type.BOARD, true, false, new Vector2(-1, -1), Quaternion.identity, 5) as MAC_Board;
            B.SetType(1);
            MAC_Mouse M = this.CreateComponent(3, 1, MAC_Component.Type.MOUSE, true, false, new Vector2(2.5f, 1.9f), Quaternion.identity, 3) as MAC_Mouse;
            MAC_ElasticBand EB = this.CreateComponent(4, 1, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 2) as MAC_ElasticBand;
            // The fixed strap ends the chain, so no panel slot is needed.
            MAC_Component LS = CreateComponent(5, 1, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(3, 5), Quaternion.identity, -1);
            MAC_Component BL = CreateComponent(6, 1, MAC_Component.Type.BALL, true, false, new Vector2(-1, -1), Quaternion.identity, 0);
            MAC_Component W = CreateComponent(7, 1, MAC_Component.Type.WEIGHT, true, false, new Vector2(-1, -1), Quaternion.identity, 7);

            BA.counterPart = CH;
            CH.counterPart = M;
            M.counterPart = EB;
            EB.counterPart = LS;
            EB.SetPreLayeredPart(M);
        }
        else if (level == 2) {
            // Here the starting weight is fixed and self-triggering, so only the later parts must
            // be placed.
            MAC_Component W = CreateComponent(0, 2, MAC_Component.Type.WEIGHT, false, true, new Vector2(2.5f,1.9f), Quaternion.identity, -1);
            MAC_Seesaw SK = this.CreateComponent(1, 2, MAC_Component.Type.SEESAW, true, false, new Vector2(4, 0.65f), Quaternion.identity, 5) as MAC_Seesaw;
            SK.SetOrientation(MAC_Seesaw.Orientation.DOWN_RIGHT);
            MAC_Component BL = CreateComponent(2, 2, MAC_Component.Type.BALL, true, false, new Vector2(5.6f, 0.5f), Quaternion.identity, 1);
            // The x target works out to 5.0 tiles.
            MAC_Component M = CreateComponent(3, 2, MAC_Component.Type.MAGNET, false, false, new Vector2(2.9f+2.1f, 3.1f), Quaternion.identity, -1);
            MAC_Component MW = CreateComponent(4, 2, MAC_Component.Type.MAGNET_WAGON, true, false, new Vector2(1.3f, 3.1f), Quaternion.identity, 4);
            MAC_Component WB = CreateComponent(5, 2, MAC_Component.Type.WHEEL_BAR, true, false, new Vector2(2.9f, 3.6f), Quaternion.Euler(0, 0, 90), 2);
            MAC_ElasticBand EB = this.CreateComponent(6, 2, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 3) as MAC_ElasticBand;
            MAC_Component LS = CreateComponent(7, 2, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(3, 5), Quaternion.identity, -1);

            MAC_Component CH = CreateComponent(8, 2, MAC_Component.Type.CHEESE, true, false, new Vector2(-1,-1), Quaternion.identity, 7);

            // Two fixed boards of type 0 at field positions. Level 1 uses type 1 for its draggable
            // board.
            MAC_Board B0 = this.CreateComponent(9, 2, MAC_Component.Type.BOARD, false, false, new Vector2(1.45f, 2.42f), Quaternion.identity, -1) as MAC_Board;
            B0.SetType(0);

            MAC_Board B1 = this.CreateComponent(10, 2, MAC_Component.Type.BOARD, false, false, new Vector2(3.2f, 2.42f), Quaternion.identity, -1) as MAC_Board;
            B1.SetType(0);

            W.counterPart = SK;
            SK.counterPart = BL;
            BL.counterPart = M;
            M.counterPart = MW;
            MW.counterPart = WB;
            WB.counterPart = EB;
            EB.counterPart = LS;
            EB.SetPreLayeredPart(WB);
        }
        else if (level == 3) {
            MAC_Component WH = CreateComponent(0, 3, MAC_Component.Type.WEIGHT, true, true, new Vector2(4.85f, 3.32f), Quaternion.identity, 6);
            MAC_Component WB = CreateComponent(1, 3, MAC_Component.Type.WHEEL_BAR, true, false, new Vector2(5.25f, 1.74f), Quaternion.identity, 1);
            MAC_ElasticBand EB1 = this.CreateComponent(2, 3, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 5) as MAC_ElasticBand;
            MAC_Component LS = CreateComponent(3, 3, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(2.42f,1.38f), Quaternion.identity, -1);
            // This strap sits mid-chain (see LS.counterPart below), and its suitcase sprite is
            // hidden.
            LS.SetSpriteEnabled("LuggageStrap_Suitcase", false);
            MAC_Component C = CreateComponent(4, 3, MAC_Component.Type.CANDLE, true, false, new Vector2(0.71f, 1.2f), Quaternion.identity, 2);
            MAC_Component SE = CreateComponent(5, 3, MAC_Component.Type.STEAM_ENGINE, true, false, new Vector2(3.12f, 2.93f), Quaternion.identity, 4);
            MAC_ElasticBand EB2 = this.CreateComponent(6, 3, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 3) as MAC_ElasticBand;
            MAC_Component LS2 = CreateComponent(7, 3, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(3, 5), Quaternion.identity, -1);

            MAC_Component M = CreateComponent(8, 3, MAC_Component.Type.MAGNET, true, false, new Vector2(-1, -1), Quaternion.identity, 0);
            MAC_Component MW = CreateComponent(9, 3, MAC_Component.Type.MAGNET_WAGON, true, false, new Vector2(-1, -1), Quaternion.identity, 7);

            WH.counterPart = WB;
            WB.counterPart = EB1;
            EB1.counterPart = LS;
            EB1.SetPreLayeredPart(WB);

            // Level 3 joins two sub-machines: the first ends at LS, which then triggers the
            // candle, steam engine, band and LS2 chain.
            LS.counterPart = C;
            C.counterPart = SE;
            SE.counterPart = EB2;
            EB2.counterPart = LS2;
            EB2.SetPreLayeredPart(SE);
        }
        else if (level == 4) {
            // The balloon is fixed, so its slot 0 is ignored, and the cheese below can also use
            // slot 0.
            MAC_Component BA = CreateComponent(0, 4, MAC_Component.Type.BALLOON, false, true, new Vector2(1.0f, 1.45f), Quaternion.identity, 0);
            MAC_Seesaw SK = this.CreateComponent(1, 4, MAC_Component.Type.SEESAW, true, false, new Vector2(1.88f, 0.87f), Quaternion.identity, 3) as MAC_Seesaw;
            SK.SetOrientation(MAC_Seesaw.Orientation.DOWN_LEFT);
            // A value of 1 is SPEED_SLOW in MAC_Seesaw.
            SK.SetSpeed(1);
            MAC_Component CH = CreateComponent(2, 4, MAC_Component.Type.CHEESE, true, false, new Vector2(3.42f, 1.62f), Quaternion.identity, 0);
            MAC_Mouse M = this.CreateComponent(3, 4, MAC_Component.Type.MOUSE, false, false, new Vector2(5.0f, 1.33f), Quaternion.identity, -1) as MAC_Mouse;
            M.SetOrientation(MAC_Mouse.Orientation.LEFT);
            MAC_ElasticBand EB0 = this.CreateComponent(4, 4, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 2) as MAC_ElasticBand;
            MAC_Component LS0 = CreateComponent(5, 4, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(4, 3.57f), Quaternion.identity, -1);
            LS0.SetSpriteEnabled("LuggageStrap_Suitcase", false);
            MAC_Component WG = CreateComponent(6, 4, MAC_Component.Type.WEIGHT, true, false, new Vector2(2.5f, 3.15f), Quaternion.Euler(0, 0, 100), 5);
            MAC_Component WB = CreateComponent(7, 4, MAC_Component.Type.WHEEL_BAR, true, false, new Vector2(4.1f, 3.69f), Quaternion.Euler(0, 0, 90), 1);
            MAC_ElasticBand EB1 = this.CreateComponent(8, 4, MAC_Component.Type.ELASTIC_BAND, true, false, new Vector2(-1, -1), Quaternion.identity, 6) as MAC_ElasticBand;
            MAC_Component LS1 = CreateComponent(9, 4, MAC_Component.Type.LUGGAGE_STRAP, false, false, new Vector2(3, 5), Quaternion.identity, -1);

            MAC_Component BL = CreateComponent(10, 4, MAC_Component.Type.BALL, true, false, new Vector2(-1, -1), Quaternion.identity, 7);
            MAC_Component C = CreateComponent(11, 4, MAC_Component.Type.CANDLE, true, false, new Vector2(-1, -1), Quaternion.identity, 4);

            BA.counterPart = SK;
            SK.counterPart = CH;
            CH.counterPart = M;
            M.counterPart = EB0;
            EB0.counterPart = LS0;
            EB0.SetPreLayeredPart(M);
            // LS0 closes the first chain and starts the second, as in level 3.
            LS0.counterPart = WG;
            WG.counterPart = WB;
            WB.counterPart = EB1;
            EB1.counterPart = LS1;
            EB1.SetPreLayeredPart(WB);
        }
    }
    private IEnumerator OnActivationFailedRoutine() {
        // Leaves three seconds of the failed run on screen before resetting.
        yield return new WaitForSeconds(3);

        SetActive(false);
        PlaySound(SOUND_LOSE);
    }
    /// <summary>
    /// Snaps each draggable part that has a field target straight to posTarget, with unit scale and
    /// its target rotation.
    /// </summary>
    private IEnumerator DebugMachineRountine() {
        MAC_Component[] components = GetComponentsInChildren<MAC_Component>();
        foreach (MAC_Component component in components) {
            // Both coordinates must differ from -1. A part with either one at -1 is treated as
            // having no target and left where it is.
            if (component.fieldPosition.x != -1 && component.fieldPosition.y != -1 && component.isDragable) {
                component.transform.position = component.posTarget;
                component.transform.localScale = new Vector3(1, 1, 1);
                component.transform.localRotation = component.rotation;
            }
        }

        yield return new WaitForSeconds(0.5f);
    }
}
