// Scene setup for JournalScene (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The journal: the book with its empty pages (where taps and swipes turn pages) and its page sprites
    /// (cover, then a left and right sprite per game), the thumbnail bar and the page indicator. None of them under
    /// the Journal or the bar, whose children are their own sticker pages and thumbnails.</summary>
    static void JournalScene()
    {
        Common();
        var journal = Kit.Obj("Journal").AddComponent<Journal>();
        var book = journal.book = Kit.Obj("Book").AddComponent<AF2DCharacter>();
        book.isClickable = true;
        journal.spriteEmptyPageLeft = Kit.Part("Book_emptyLeft", book.transform, -270, -70, 540, 640, "Background", 1).GetComponent<SpriteRenderer>();
        journal.spriteEmptyPageRight = Kit.Part("Book_emptyRight", book.transform, 270, -70, 540, 640, "Background", 1).GetComponent<SpriteRenderer>();
        journal.spritePages = new List<SpriteRenderer>();
        for (int i = 0; i <= 12; i++)
            journal.spritePages.Add(Kit.Part("Page_" + i, book.transform, i % 2 == 1 ? -270 : 270, -70, 540, 640, "Background", 0, false).GetComponent<SpriteRenderer>());

        var bar = journal.bar = Kit.Obj("JournalBar").AddComponent<JournalBar>();
        bar.spriteBubble = Kit.Part("JournalBubble", null, -200, 335, 650, 150, "Main", 5, false).GetComponent<SpriteRenderer>();
        bar.spriteMore = Kit.Part("JournalMore", null, 100, 335, 60, 60, "Main", 5, false).GetComponent<SpriteRenderer>();

        var indicator = Kit.Obj("PageIndicator");
        var hint = new AnimatorController("PageIndicator");
        hint.State("PageIndicator_idle").On("click", "PageIndicator_click");
        hint.State("PageIndicator_click", 1f, false).Event("OnIndicateComplete").Then("PageIndicator_idle");
        indicator.AddComponent<Animator>().runtimeAnimatorController = hint;
        Kit.Part("PageIndicator_left", indicator.transform, -620, -70, 60, 60, "GUI", 0, false);
        Kit.Part("PageIndicator_right", indicator.transform, 620, -70, 60, 60, "GUI", 0, false);
        journal.pageIndicator = indicator.AddComponent<PageIndicator>();
    }
}
