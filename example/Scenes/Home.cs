// Scene setup for 00_Home (the host's part of the Unity player).
using UnityEngine;

public static partial class Scenes
{
    static void Home()
    {
        Common();
        // CameraMove is added to whatever Camera.main returns, so the scene needs a main camera at
        // this point.
        Camera.main.gameObject.AddComponent<CameraMove>();
        Kit.Obj("Exit").AddComponent<Exit>();
        Kit.Obj("Monkey").AddComponent<Monkey>();

        var clouds = Kit.Obj("HomeClouds", null, 0, 300);
        clouds.AddComponent<HomeClouds>();
        for (int i = 0; i < 3; i++)
            clouds.GetComponent<HomeClouds>().clouds.Add(Kit.Sprite(Kit.Obj("Cloud" + i, clouds.transform, -300 + i * 400, i * 40), 200, 80, "Background", i));

        var kids = Kit.Obj("HomeKids").AddComponent<HomeKids>();
        kids.characters = new System.Collections.Generic.List<AF2DCharacter>
        {
            Kit.Character("Kid1", kids.transform, -200, -250, Kit.Clicky("Kid1", "click", "Kid1_wave"), "body"),
            Kit.Character("Kid2", kids.transform, 200, -250, Kit.Clicky("Kid2", "click", "Kid2_wave"), "body"),
        };

        var airport = Kit.Character("Airport", null, -450, -100, Kit.Clicky("Airport"));
        // Tapping the airport is wired to scene number 1 through SceneTrigger.
        airport.gameObject.AddComponent<SceneTrigger>().sceneNumber = 1;

        var title = Kit.Obj("Title", null, 0, 150).AddComponent<MultiLanguageSprites>();
        title.sprites = new System.Collections.Generic.List<SpriteRenderer>
        {
            Kit.Sprite(Kit.Obj("Title_EN", title.transform), 600, 150),
            Kit.Sprite(Kit.Obj("Title_DE", title.transform), 600, 150),
        };
        // This runs last because the info screen finds HomeClouds, HomeKids and Title by name.
        HomeInfoScreen();
    }

    /// <summary>
    /// A partial method: if no implementing declaration exists, the call above is removed.
    /// </summary>
    static partial void HomeInfoScreen();
}
