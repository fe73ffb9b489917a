// Scene setup for 00_Home's info screen behind the parental gate (InfoLock, HomeInfo and its topics).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static partial void HomeInfoScreen()
    {
        var lockObj = Kit.Obj("InfoLock");
        lockObj.AddComponent<Animator>();
        var infoLock = lockObj.AddComponent<InfoLock>();
        infoLock.content = Kit.Obj("content", lockObj.transform);
        // The cancel button is a 200 x 80 child of the lock's content, 150 units below it.
        infoLock.btnCancel = HomeInfoButton("btnCancel", infoLock.content.transform, 0, -150, 200, 80);

        var info = Kit.Obj("HomeInfo").AddComponent<HomeInfo>();
        info.infoLock = infoLock;
        // GameObject.Find needs these objects to exist already; a missing one would add null to
        // the list.
        info.nonDialogObjects = new List<GameObject> { GameObject.Find("HomeClouds"), GameObject.Find("HomeKids"), GameObject.Find("Title") };
        info.content = Kit.Obj("content", info.transform);
        var content = info.content.transform;
        info.btnClose = HomeInfoButton("btnClose", content, 550, 350, 100, 100);
        info.btnPlaceholder = Kit.Obj("btnPlaceholder", content, -450, 250);
        info.arrow = Kit.Obj("arrow", content, -270, 250).transform;
        // The left-button template holds two text children, the normal and selected titles, each
        // with MultiLanguageText.
        info.btnLeftPrefab = Player.BuildAsset(() =>
        {
            var btn = HomeInfoButton("btnLeft", null, 0, 0, 300, 40).gameObject;
            var infoBtn = btn.AddComponent<HomeInfoBtn>();
            infoBtn.titleNormal = Kit.Text("titleNormal", btn.transform).gameObject.AddComponent<MultiLanguageText>();
            infoBtn.titleSelected = Kit.Text("titleSelected", btn.transform).gameObject.AddComponent<MultiLanguageText>();
            return btn;
        });

        // The rating topic opens its link, the feedback topic a mail; the others show a content box.
        foreach (var topic in info.setup)
        {
            if (topic.type == HomeInfo.InfoType.RATE)
            {
                topic.special.useLink = true;
                topic.special.linkSetup = new[] { new HomeInfo.SpecialLink { platform = RuntimePlatform.Android } };
            }
            else if (topic.type == HomeInfo.InfoType.FEEDBACK)
            {
                topic.special.useMail = true;
                topic.special.mailSetup = new[] { new HomeInfo.Specialmail { platform = RuntimePlatform.Android } };
            }
            else topic.contentBox = Kit.Obj("content_" + topic.type, content);
        }

        // The first topic's text scrolls (dragged on its "ScrollCollider") and holds a link area per language.
        var box = info.setup[0].contentBox.transform;
        // The 900 x 700 scroll area sits 150 units right of the box centre, the same as the text.
        Kit.Obj("ScrollCollider", box, 150, 0).AddComponent<BoxCollider2D>().size = new Vector2(900, 700);
        var scroll = Kit.Text("text", box, 150, 0).gameObject.AddComponent<HomeInfoScroll>();
        // Only the first Setup is filled (EN, range 1500); the second keeps default values.
        scroll.setup = new[] { new HomeInfoScroll.Setup { language = Language.EN, range = 1500 }, new HomeInfoScroll.Setup() };
        foreach (var lang in new[] { Language.EN, Language.DE })
        {
            // One link area per language, 150 units below the scroll text. Each has a 300 x 50 GUI
            // sprite, a BoxCollider and a HomeInfoUrl set to an Android link.
            var area = Kit.Obj("Url_" + lang, scroll.transform, 0, -150);
            Kit.Sprite(area, 300, 50, "GUI");
            area.AddComponent<BoxCollider>();
            var url = area.AddComponent<HomeInfoUrl>();
            url.lang = lang;
            url.setup = new HomeInfo.Special { useLink = true, linkSetup = new[] { new HomeInfo.SpecialLink { platform = RuntimePlatform.Android } } };
        }
    }

    static DialogButton HomeInfoButton(string name, Transform parent, float x, float y, float w, float h)
    {
        var go = Kit.Obj(name, parent, x, y);
        // The 2D collider is sized w x h at the button's position, and the Animator is added
        // before the DialogButton.
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.AddComponent<Animator>();
        return go.AddComponent<DialogButton>();
    }
}
