/*
 * Manages a journal book of pages 0 to PAGE_MAX. Page 0 has no stickers, and page k shows the
 * sticker page built for the k-th GameType value. Pages are turned by tapping or swiping on the
 * empty left or right page sprites, or by jumping to the page of an achievement. InitStickers
 * fills the sticker, page and open-achievement collections that Start, ResetArchievments and
 * OnStickUp all rely on. The current page is stored in PlayerPrefs on destroy and restored on
 * start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Journal : MonoBehaviour {

    private NavigationJournal btnNavigationJournal;

    public JournalBar bar;
    public AF2DCharacter book;
    public List<SpriteRenderer> spritePages;

    public SpriteRenderer spriteEmptyPageLeft;
    public SpriteRenderer spriteEmptyPageRight;

    public PageIndicator pageIndicator;


    private const string PLAYER_PREFS_BOOKMARK = "player.prefs.bookmark";
    private const int PAGE_MAX = 6;

    private Dictionary<int, List<Sticker>> stickers;
    private List<GameObject> stickerPages;

    private int currentPage = -1;
    private List<Achievement> openAchievements;
    private Dictionary<Achievement, int> achievementPageMap;

    void Start() {

        btnNavigationJournal = FindObjectOfType<NavigationJournal>();

        Singleton<InputManager>.instance.OnSwipeEvent += OnSwipeEvent;
        Singleton<InputManager>.instance.OnInactivityEvent += OnInactivityEvent;

        // Must run before bar.Init, because it fills openAchievements.
        InitStickers();

        bar.Init(openAchievements);

        book.OnClickEvent += OnClickEvent;

        // When a bookmark exists and achievements are open, the book opens on the first open
        // achievement's page; otherwise it uses the saved page, or 0.
        if (openAchievements.Count > 0 && PlayerPrefs.GetInt(PLAYER_PREFS_BOOKMARK, -1) != -1) {
            ShowPage(openAchievements[0]);
        } else {
            ShowPage(PlayerPrefs.GetInt(PLAYER_PREFS_BOOKMARK, 0));
        }

    }
    public void ResetArchievments() {
        AchievementHelper.ResetAll();

        // Destroys the old sticker page objects, which are children of this transform, before
        // InitStickers rebuilds them.
        foreach (Transform t in transform) {
            Destroy(t.gameObject);
        }

        InitStickers();

        Singleton<GameManager>.instance.openAchiements = new List<Achievement>();
        btnNavigationJournal.Invalidate();

        bar.Reset();
        bar.Init(openAchievements);
        PlayerPrefs.DeleteKey(PLAYER_PREFS_BOOKMARK);
        ShowPage(0);
    }

    void OnDestroy() {
        if (Singleton<InputManager>.instance != null) {
            Singleton<InputManager>.instance.OnSwipeEvent -= OnSwipeEvent;
            Singleton<InputManager>.instance.OnInactivityEvent -= OnInactivityEvent;
        }
        if (book != null) {
            book.OnClickEvent -= OnClickEvent;
        }
        PlayerPrefs.SetInt(PLAYER_PREFS_BOOKMARK, currentPage);
    }

    SpriteRenderer swipePage;
    /// <summary>
    /// A press on an empty page sprite remembers the side for a later swipe, and a release on it
    /// turns one page. Every click event first clears the remembered side.
    /// </summary>
    void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
        swipePage = null;
        if (this.book == character) {
            if (e == TouchEvent.DOWN) {
                if (sprite == spriteEmptyPageLeft) {
                    swipePage = spriteEmptyPageLeft;
                }
                if (sprite == spriteEmptyPageRight) {
                    swipePage = spriteEmptyPageRight;
                }
            } else {
                if (e == TouchEvent.UP) {
                    if (sprite == spriteEmptyPageLeft) {
                        ShowPage(currentPage - 1);
                    }
                    if (sprite == spriteEmptyPageRight) {
                        ShowPage(currentPage + 1);
                    }
                }
            }
        }
    }

    void OnSwipeEvent(Vector3 posStart, Vector3 posEnd, float velocity) {
        if (swipePage == spriteEmptyPageLeft) {
            ShowPage(currentPage - 1);
        } else if (swipePage == spriteEmptyPageRight) {
            ShowPage(currentPage + 1);
        }
    }

    private const float INACTIVITY_SECONDS = 6;
    public void OnInactivityEvent(float seconds) {
        // Indicates only when the idle time is an exact multiple of 6 seconds, for example 6 or
        // 12.
        if (seconds % INACTIVITY_SECONDS == 0) {
            pageIndicator.Indicate(currentPage > 0, currentPage < PAGE_MAX);
        }
    }

    public void OnStickerClicked(Sticker sticker) {
        ShowPage(sticker.achievement);
    }

    public bool OnStickUp(Achievement achievement) {
        // Sticker pages are keyed from 0, so journal page k looks in stickers[k - 1]. On page 0 no
        // sticker is found and the method returns false.
        Sticker s = currentPage > 0 ? stickers[currentPage - 1].Where((sticker) => (sticker.achievement == achievement)).FirstOrDefault() : null;
        if (s != null) {
            s.sprite.enabled = true;
            AchievementHelper.SetIsOpen(achievement, false);
            Singleton<GameManager>.instance.openAchiements.Remove(s.achievement);
            btnNavigationJournal.Invalidate();
            return true;
        } else {
            return false;
        }
    }

    private void InitStickers() {
        stickers = new Dictionary<int, List<Sticker>>();
        stickerPages = new List<GameObject>();
        openAchievements = new List<Achievement>();
        achievementPageMap = new Dictionary<Achievement, int>();
        for (int i = 0; i < PAGE_MAX; i++) {
            // Page i takes the achievements of the i-th GameType enum value, so the enum needs at
            // least PAGE_MAX values.
            stickers.Add(i, CreateStickerPage(i, AchievementHelper.GetMap(((GameType[])System.Enum.GetValues(typeof(GameType)))[i])));
        }
        stickerPages.ForEach((GameObject g) => { g.SetActive(false); });
    }

    private List<Sticker> CreateStickerPage(int page, Dictionary<Achievement, bool> achievementMap) {
        List<Sticker> result = new List<Sticker>();
        GameObject stickerPage = new GameObject("StickerPage_" + page);
        stickerPage.transform.parent = transform;
        stickerPages.Insert(page, stickerPage);
        foreach (Achievement a in achievementMap.Keys) {
            result.Add(CreateSticker(a, stickerPage.transform));
            // The map stores page + 1 because journal page 0 has no sticker page. An achievement
            // appearing in two maps makes Add throw.
            achievementPageMap.Add(a, page + 1);
            if (achievementMap[a] && AchievementHelper.IsOpen(a)) {
                openAchievements.Add(a);
            }
        }
        return result;
    }

    private Sticker CreateSticker(Achievement achievement, Transform parent) {
        Sticker sticker;
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Sticker"));
        go.name = "Sticker_" + achievement.ToString();
        go.transform.parent = parent;
        sticker = go.GetComponent<Sticker>();
        sticker.Init(achievement, Sticker.Type.JOURNAL);
        return sticker;
    }

    private void ShowPage(int page) {
        // Ignores pages outside 0 to 6 and the page already shown. Because currentPage starts at
        // -1, the first call always applies.
        if (page < 0 || page > PAGE_MAX || page == currentPage) {
            return;
        }
        currentPage = page;
        spriteEmptyPageLeft.enabled = currentPage > 0;
        // GetPageIndex maps sprites 1 and 2 to 2, sprites 3 and 4 to 4, and sprite 0 to 0. Page 1
        // therefore shows sprites 1 and 2, and page 0 shows only sprite 0.
        spritePages.ForEach((SpriteRenderer p) => { p.gameObject.SetActive(GetPageIndex(p) == currentPage * 2); });
        for (int i = 0, n = stickerPages.Count; i < n; i++) {
            stickerPages[i].SetActive(currentPage - 1 == i);
        }
    }

    private void ShowPage(Achievement achievement) {
        ShowPage(achievementPageMap[achievement]);
    }

    private int GetPageIndex(SpriteRenderer page) {
        int index = spritePages.IndexOf(page);
        return index > 0 && index % 2 == 1 ? index + 1 : index;
    }
}
