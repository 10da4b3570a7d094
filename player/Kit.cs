/*
 * Supplies the parts MainScene builds from. Assets creates each named blank sprite once and holds
 * the three goods lists. The Kit builders stack on one another: Obj places an object, Art adds a
 * sprite renderer, Solid adds a box collider and a tag, and Btn and Drag put a Button or
 * DragAndDrop on top of that. Kit.Assets is read by every Art call, so it must be set before
 * building starts. Set and Stage fill in what a scene file would hold: private fields by
 * reflection, and one SingleSceneManager per stage.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

/// What the Unity editor would hold for the scene: placeholder art by name, the data assets (kept for
/// the whole session, as assets are, across scene loads) and the small builders the scene uses.
public class Assets
{
    /// <summary>
    /// Sprites are cached by name, so every request for "coin" or "digit3" returns the same
    /// instance. A goods' Icon and ObjectSprite are also one sprite.
    /// </summary>
    readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// A blank placeholder: a sprite with a name.
    public Sprite Sprite(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite s))
        {
            s = new Sprite { name = name };
            sprites[name] = s;
        }
        return s;
    }

    /// <summary>
    /// The scene reads these lists by index. MainScene ties ClothGoods 0 to 3 (fabric7 to fabric10)
    /// to the drapery locks, and 4 and 5 (template2, template3) to the template blockers.
    /// </summary>
    public Goods[] ClothGoods, DecorGoods, CoinsGoods;

    public Assets()
    {
        ClothGoods = new[]
        {
            Goods("fabric7", GoodsFunction.openTextile, GoodsType.Regular, 15, false),
            Goods("fabric8", GoodsFunction.openTextile, GoodsType.Regular, 20, false),
            Goods("fabric9", GoodsFunction.openTextile, GoodsType.Regular, 25, false),
            Goods("fabric10", GoodsFunction.openTextile, GoodsType.ForFullApp, 0, false),
            Goods("template2", GoodsFunction.Cloth, GoodsType.Regular, 40, false),
            Goods("template3", GoodsFunction.Cloth, GoodsType.Regular, 60, false),
        };
        // Each lobby function has a first item that is enabled from the start at cost 0; the
        // others cost coins, and background3 is a ForFullApp item.
        DecorGoods = new[]
        {
            Goods("background1", GoodsFunction.lobbyBackground, GoodsType.Regular, 0, true),
            Goods("background2", GoodsFunction.lobbyBackground, GoodsType.Regular, 30, false),
            Goods("background3", GoodsFunction.lobbyBackground, GoodsType.ForFullApp, 0, false),
            Goods("cupboard1", GoodsFunction.lobbyCuppoard, GoodsType.Regular, 0, true),
            Goods("cupboard2", GoodsFunction.lobbyCuppoard, GoodsType.Regular, 25, false),
            Goods("flowers1", GoodsFunction.lobbyFlowers, GoodsType.Regular, 0, true),
            Goods("flowers2", GoodsFunction.lobbyFlowers, GoodsType.Regular, 15, false),
            Goods("reception1", GoodsFunction.lobbyReception, GoodsType.Regular, 0, true),
            Goods("reception2", GoodsFunction.lobbyReception, GoodsType.Regular, 35, false),
        };
        // A video reward, the full-app item (Slot index -1), a gap, then the coin packs (consumables 0 to 2).
        CoinsGoods = new[]
        {
            Goods("coinsVideo", GoodsFunction.giveCoins, GoodsType.ForAdd, 20, false),
            Goods("fullApp", GoodsFunction.FullApp, GoodsType.ForRealMoney, 100, false),
            null,
            Goods("coinsLow", GoodsFunction.giveCoins, GoodsType.ForRealMoney, 100, false),
            Goods("coinsMedium", GoodsFunction.giveCoins, GoodsType.ForRealMoney, 250, false),
            Goods("coinsHigh", GoodsFunction.giveCoins, GoodsType.ForRealMoney, 500, false),
        };
    }

    Goods Goods(string name, GoodsFunction function, GoodsType type, int cost, bool enabled)
    {
        var g = ScriptableObject.CreateInstance<Goods>();
        g.name = name;
        g.Functional = function;
        g.Type = type;
        g.Cost = cost;
        // Only coin-giving and full-app goods earn coins, and they earn exactly their cost:
        // coinsMedium gives 250, fullApp 100 and coinsVideo 20. Every other goods earns 0. Enabled
        // and EnabledFromStart always start equal.
        g.CoinsEarning = function == GoodsFunction.giveCoins || function == GoodsFunction.FullApp ? cost : 0;
        g.Icon = Sprite(name);
        g.ObjectSprite = Sprite(name);
        g.Enabled = enabled;
        g.EnabledFromStart = enabled;
        return g;
    }
}

/// Builders for scene objects: positions are local to the parent, in world units.
public static class Kit
{
    /// <summary>
    /// This must be set before any Art, Solid, Btn, Drag or Number call; MainScene.Build sets it
    /// first, since otherwise Assets.Sprite is called on null.
    /// </summary>
    public static Assets Assets;

    public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Parenting comes before the position is set, so x, y and z end up local to the parent. A
        // null parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Art(string name, Transform parent, float x, float y, float z, string sprite = null)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>().sprite = Assets.Sprite(sprite ?? name);
        return go;
    }

    public static GameObject Solid(string name, Transform parent, float x, float y, float z, float w, float h, string tag = "Untagged")
    {
        GameObject go = Art(name, parent, x, y, z);
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.tag = tag;
        return go;
    }

    public static Button Btn(string name, Transform parent, float x, float y, float z, float w, float h, UnityAction press)
    {
        // Every button gets the tag "button", and its press action is added as an OnPress
        // listener.
        GameObject go = Solid(name, parent, x, y, z, w, h, "button");
        var b = go.AddComponent<Button>();
        b.OnPress.AddListener(press);
        return b;
    }

    public static DragAndDrop Drag(string name, Transform parent, float x, float y, float z, float w, float h, string dropTag, string tag = "Untagged")
    {
        GameObject go = Solid(name, parent, x, y, z, w, h, tag);
        var d = go.AddComponent<DragAndDrop>();
        // DropPlaceTag names the tag of the place it may be dropped on, while the tag argument is
        // the dragged object's own tag.
        d.DropPlaceTag = dropTag;
        return d;
    }

    /// Three rows of digits 0 to 9, as SpriteNumber shows them.
    public static SpriteNumber Number(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = Obj(name, parent, x, y, z);
        var n = go.AddComponent<SpriteNumber>();
        // The three rows sit at x 0.1, 0 and -0.1. Each row holds ten children named with the row
        // and digit, such as "Second7" drawn with sprite "digit7", and all of them are built
        // inactive.
        n.First = Digits(go.transform, "First", 0.1f);
        n.Second = Digits(go.transform, "Second", 0);
        n.Third = Digits(go.transform, "Third", -0.1f);
        return n;
    }

    static GameObject[] Digits(Transform parent, string place, float x)
    {
        var digits = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            digits[i] = Art(place + i, parent, x, 0, 0, "digit" + i);
            digits[i].SetActive(false);
        }
        return digits;
    }

    public static AnimationCurve Curve(params float[] timeValue)
    {
        // Arguments come as time and value pairs: Curve(0, 1, 0.5f, 1.15f, 1, 1) gives keys (0,1),
        // (0.5,1.15) and (1,1). A trailing odd value is dropped by the integer division.
        var keys = new Keyframe[timeValue.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
        return new AnimationCurve(keys);
    }

    /// Sets a serialized private field, as the scene file would.
    public static void Set(object target, string field, object value)
    {
        // The field is looked up on the target's runtime type by its exact name. An unknown name
        // makes GetField return null, so the SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// A stage: its SingleSceneManager on the first object, which is the stage itself.
    public static SingleSceneManager Stage(bool active, params GameObject[] toInit)
    {
        // The first object is activated or deactivated before the manager is added. ToInit keeps
        // all the given objects, the stage itself included.
        GameObject go = toInit[0];
        go.SetActive(active);
        var s = go.AddComponent<SingleSceneManager>();
        s.SceneGO = go;
        s.ToInit = toInit;
        return s;
    }
}
