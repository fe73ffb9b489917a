// Building blocks for the scene setups: the host's part of the Unity player, which creates only the objects a
// scene's scripts look up, bind or need. Art is blank placeholder sprites; nothing here is game logic.
using UnityEngine;

public static class Kit
{
    /// <summary>A GameObject under a parent at a local position.</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParentKeepLocal(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static void SetParentKeepLocal(this Transform t, Transform parent)
    {
        Vector3 local = t.localPosition;
        t.parent = parent;
        t.localPosition = local;
        t.localScale = Vector3.one;
        t.localRotation = Quaternion.identity;
    }

    /// <summary>The orthographic Main Camera: orthographicSize 525 gives the native 1400 x 1050 world.</summary>
    public static Camera MainCamera()
    {
        var go = Obj("Main Camera", null, 0, 0, -1000);
        go.tag = "MainCamera";
        var camera = go.AddComponent<Camera>();
        camera.orthographicSize = 525;
        return camera;
    }

    /// <summary>A blank sprite named after its object, on a sorting layer.</summary>
    public static SpriteRenderer Sprite(GameObject go, float w = 100, float h = 100, string layer = "Main", int order = 0)
    {
        var r = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
        r.sprite = UnityEngine.Sprite.Blank(go.name, w, h);
        r.sortingLayerName = layer;
        r.sortingOrder = order;
        return r;
    }

    /// <summary>A child sprite with a collider where taps land.</summary>
    public static GameObject Part(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, string layer = "Main", int order = 0, bool collider = true)
    {
        var go = Obj(name, parent, x, y);
        Sprite(go, w, h, layer, order);
        if (collider) go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>A tappable AF2DCharacter with its Animator and child sprites named `name_part`.</summary>
    public static AF2DCharacter Character(string name, Transform parent, float x, float y, AnimatorController controller, params string[] parts)
    {
        var go = Obj(name, parent, x, y);
        var character = go.AddComponent<AF2DCharacter>();
        character.isClickable = true;
        go.GetComponent<Animator>().runtimeAnimatorController = controller;
        if (parts.Length == 0) parts = new[] { "body" };
        for (int i = 0; i < parts.Length; i++) Part(name + "_" + parts[i], go.transform, 0, 0, 100, 100, "Main", i);
        return character;
    }

    /// <summary>A controller with an idle state and a click state that plays once and returns.</summary>
    public static AnimatorController Clicky(string name, string trigger = "click", string clickState = null, float length = 1f)
    {
        var c = new AnimatorController(name);
        clickState = clickState ?? name + "_" + trigger;
        c.State(name + "_idle").On(trigger, clickState);
        c.State(clickState, length, false).Then(name + "_idle");
        return c;
    }

    /// <summary>A controller with a state per trigger, each played once back to idle.</summary>
    public static AnimatorController Triggers(string name, params string[] triggers)
    {
        var c = new AnimatorController(name);
        var idle = c.State(name + "_idle");
        foreach (var t in triggers)
        {
            idle.On(t, name + "_" + t);
            c.State(name + "_" + t, 0.5f, false).Then(name + "_idle");
        }
        foreach (var t in triggers)
            foreach (var s in c.layers[0].states)
                if (s.name != name + "_idle" && s.name != name + "_" + t) s.On(t, name + "_" + t);
        return c;
    }

    /// <summary>A SoundManager item with a placeholder clip.</summary>
    public static SoundItem Sound(string name, float seconds = 1f, bool loop = false, bool atomic = false)
    {
        var item = new SoundItem { name = name, loop = loop, atomic = atomic };
        item.audioClips.Add(new AudioClip(name, seconds));
        return item;
    }

    /// <summary>The scene's SoundManager with the sounds its scripts play.</summary>
    public static SoundManager Sounds(params string[] names)
    {
        var manager = Obj("SoundManager").AddComponent<SoundManager>();
        foreach (var n in new[] { "Button", "Dialog", "Positive", "Negative", "GameWin", "GameLose" })
            manager.sounds.Add(Sound(n));
        foreach (var n in names) manager.sounds.Add(Sound(n));
        return manager;
    }

    /// <summary>A TextMesh child.</summary>
    public static TextMesh Text(string name, Transform parent, float x = 0, float y = 0, string text = "")
    {
        var go = Obj(name, parent, x, y);
        var tm = go.AddComponent<TextMesh>();
        tm.text = text;
        return tm;
    }
}
