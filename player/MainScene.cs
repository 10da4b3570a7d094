/*
 * Builds every object of "main" in one call, from top to bottom. Managers, the camera and the
 * coins counter come first, then an inactive Prefabs holder with customers, a coin, three garments
 * and the shop slot, then the shop and one builder per stage. Each builder returns its controller
 * so later steps can wire it in, and that fixes the order. The cutting controller exists before
 * the shop because the shop keeps its template blocker, and the shop exists before the stages that
 * hold it. Last, ScenesManager gets the eleven stages, a black screen and its private fields.
 */
using UnityEngine;
using static Kit;

/// The scene "main", built in code as plainly as the scripts allow: the objects and fields that they
/// read, placed where their numbers put them. Stages are built inactive, but for the start screen.
/// The camera is orthographic with a half height of 1, so the screen spans x -1.78..1.78, y -1..1.
public static class MainScene
{
    public static void Build(Assets assets)
    {
        // This comes first because every Art call below reads its sprites through Kit.Assets.
        Kit.Assets = assets;
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        // Camera.main finds the camera by this tag, and Game's Frame and Point convert every
        // position through it.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 1;
        Obj("ScreenEdge", null).AddComponent<ScreenEdge>();
        Obj("MoveControl", null).AddComponent<MoveControl>();
        var buttons = Obj("ButtonsManager", null).AddComponent<ButtonsManager>();
        // The button press curve scales from 1 up to 1.15 at half time and back to 1; Set is
        // needed because BtnAnim is a private field.
        Set(buttons, "BtnAnim", Curve(0, 1, 0.5f, 1.15f, 1, 1));
        var yManager = Obj("YManager", null).AddComponent<YManager>();

        // The coins counter at the right edge of the screen.
        GameObject hud = Obj("CoinsCounter", null, 1.4f, 0.9f, -2);
        // The number sits at the counter's origin, with the half-size coin 0.25 to its right.
        SpriteNumber coins = Number("CoinsNumber", hud.transform, 0, 0, 0);
        var sticker = hud.AddComponent<ScreenEdgeSticker>();
        sticker.Side = ScreenSide.Right;
        sticker.delta = 0.4f;
        Transform counterCoin = Art("CounterCoin", hud.transform, 0.25f, 0, 0, "coin").transform;
        counterCoin.localScale = Vector3.one * 0.5f;

        // Deactivating the holder makes everything under it inactive in the hierarchy, so Game's
        // Find and List skip the prefabs.
        GameObject prefabs = Obj("Prefabs", null);
        prefabs.SetActive(false);
        Transform p = prefabs.transform;
        // There are four customers, alternately tagged man and woman. The same array goes to both
        // the lobby and the measurement character.
        GameObject[] customers = { Customer(p, "man1", "man"), Customer(p, "woman1", "woman"), Customer(p, "man2", "man"), Customer(p, "woman2", "woman") };
        GameObject coin = Art("Coin", p, 0, 0, 0, "coin");
        // These three garments are shared: ironing and decoration receive the same array.
        GameObject[] dresses = { Dress(p, 0), Dress(p, 1), Dress(p, 2) };

        // Cutting is created here, before the shop, because the shop's BlockerGO is the template
        // blocker under it, 1.0 to the right of Cutting's origin.
        var cutting = Obj("Cutting", null).AddComponent<CuttingSceneController>();
        var templateBlocker = Obj("TemplateBlockers", cutting.transform, 1.0f, 0, 0).AddComponent<Blocker>();
        Shop shop = BuildShop(assets, p, coin, coins, templateBlocker, buttons);
        GameObject shopHolder = shop.transform.parent.gameObject;

        // Start, lobby, drapery and cash all receive the one shop, and the lobby builder also
        // fills in the shop's decoration renderers.
        StartSceneController start = BuildStart(shop, hud);
        var lobby = BuildLobby(shop, shopHolder, customers, hud, coins);
        var measure = BuildMeasurements(customers);
        var drapery = BuildDrapery(assets, shop, shopHolder);
        BuildCutting(cutting, templateBlocker, assets, p);
        var thread = BuildThread();
        var ironing = BuildIroning(dresses);
        var decoration = BuildDecoration(dresses, p);
        var cash = BuildCash(shop, p, coin, coins, counterCoin);
        var map = BuildMap();
        var headdress = BuildHeaddress(p);

        var scenes = Obj("ScenesManager", null).AddComponent<ScenesManager>();
        // Each stage's position in this array is its index, from 0 for start to 10 for headdress.
        // Only the start stage is active. The measurement and cutting stages also pass the
        // character holder and the template blocker in ToInit.
        scenes.Scenes = new[]
        {
            Stage(true, start.gameObject),
            Stage(false, lobby.gameObject),
            Stage(false, measure.gameObject, measure.character.gameObject),
            Stage(false, drapery.gameObject),
            Stage(false, cutting.gameObject, templateBlocker.gameObject),
            Stage(false, thread.gameObject),
            Stage(false, ironing.gameObject),
            Stage(false, decoration.gameObject),
            Stage(false, cash.gameObject),
            Stage(false, map.gameObject),
            Stage(false, headdress.gameObject),
        };
        // At z -8 this sits nearer the camera than any other object built here; the next closest,
        // the coins frame's close button, is at about -4.1.
        GameObject black = Art("BlackScreen", null, 0, 0, -8);
        black.transform.localScale = new Vector3(4, 2, 1);
        scenes.BlackScreen = black.GetComponent<SpriteRenderer>();
        Set(scenes, "mac_y", Curve(0, 0, 1, 1));
        Set(scenes, "mh_buttonDisableAds", start.BtnNoAdd);
        Set(scenes, "mc_yManager", yManager);
        // BtnHome sits near the top-left corner at the root, outside every stage, so switching
        // stages never hides it. The lambda reads mc_this when pressed, not when built.
        Btn("BtnHome", null, -1.68f, 0.93f, -2, 0.15f, 0.12f, () => ScenesManager.mc_this.RestartGame());
    }

    static GameObject Customer(Transform prefabs, string name, string tag)
    {
        GameObject c = Art(name, prefabs, 0, 0, 0);
        c.tag = tag;
        // The half scale also shrinks the Body child, so its 0.5 by 1.4 collider covers 0.25 by
        // 0.7 in world units.
        c.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        c.AddComponent<Animator>();
        // The customer's own sprite has no collider; only the Body child is hit-tested and tagged
        // "customer".
        Solid("Body", c.transform, 0, 0, 0, 0.5f, 1.4f, "customer");
        return c;
    }

    /// A garment: the main cloth and three creases for the iron.
    static GameObject Dress(Transform prefabs, int n)
    {
        GameObject d = Obj("Dress" + n, prefabs);
        var set = d.AddComponent<ClothSet>();
        // The creases sit 0.1 nearer the camera than the main cloth, and they are tagged
        // "trigger".
        set.MainCloth = Solid("MainCloth", d.transform, 0, 0, 0, 0.9f, 1.4f, "cloth");
        set.AdditionalTextiles = new[]
        {
            Solid("Crease0", d.transform, -0.2f, 0.3f, -0.1f, 0.3f, 0.12f, "trigger"),
            Solid("Crease1", d.transform, 0.15f, 0, -0.1f, 0.3f, 0.12f, "trigger"),
            Solid("Crease2", d.transform, -0.1f, -0.4f, -0.1f, 0.3f, 0.12f, "trigger"),
        };
        return d;
    }

    static Shop BuildShop(Assets assets, Transform prefabs, GameObject coin, SpriteNumber hudCoins, Blocker templateBlocker, ButtonsManager buttons)
    {
        GameObject holder = Obj("ShopHolder", null);
        // At y -25 the shop starts far below the view, which spans y -1 to 1, so Point rejects any
        // press on it there.
        var shop = Obj("Shop", holder.transform, 0, -25, -3).AddComponent<Shop>();
        Transform t = shop.transform;
        // The back is a 2.6 by 1.9 collider behind the shop's other items, at local z 0.5.
        Solid("ShopBack", t, 0, 0, 0.5f, 2.6f, 1.9f);
        shop.Tabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Copying i gives each lambda its own index. A for loop's variable is shared across
            // iterations, so capturing i itself would make every tab call ShowTab(3).
            int tab = i;
            Btn("TabButton" + i, t, -0.7f + 0.7f * i, 0.8f, -0.2f, 0.6f, 0.15f, () => shop.ShowTab(tab));
            shop.Tabs[i] = Art("Tab" + i, t, -0.7f + 0.7f * i, 0.8f, -0.1f);
        }
        Btn("ShopClose", t, 1.15f, 0.8f, -0.2f, 0.15f, 0.15f, shop.Close);
        shop.SlotsParent = Obj("SlotsParent", t).transform;
        shop.Scroll = Solid("Scroll", t, 1.2f, 0.5f, -0.3f, 0.1f, 0.15f, "scroll").transform;
        shop.ScrollLine = Art("ScrollLine", t, 1.2f, 0, -0.2f);
        shop.MoneyCounter = Number("ShopCoins", t, -1.0f, 0.6f, -0.2f);
        shop.Masks = new[] { Art("SlotsMask", t, 0, 0, -0.05f) };
        shop.Masks[0].SetActive(false);

        // The coins frame hangs under the holder, not the shop, and starts at y -3, also below the
        // view.
        shop.CoinsFrame = Solid("CoinsFrame", holder.transform, 0, -3, -4, 1.6f, 1.0f).transform;
        Btn("CoinsFrameClose", shop.CoinsFrame, 0.65f, 0.4f, -0.1f, 0.15f, 0.15f, shop.CloseCoinsFrame);

        // The shop uses the arrays held by Assets, so purchases change goods that outlive a reload
        // of the scene.
        shop.ClothGoods = assets.ClothGoods;
        shop.DecorGoods = assets.DecorGoods;
        shop.CoinsGoods = assets.CoinsGoods;
        shop.pref_Slot = SlotPrefab(prefabs, coin);
        shop.GameMoneyCounters = new[] { hudCoins };
        shop.btnManagerGO = buttons;
        shop.BlockerGO = templateBlocker;
        return shop;
    }

    static GameObject SlotPrefab(Transform prefabs, GameObject coin)
    {
        var slot = Obj("Slot", prefabs).AddComponent<Slot>();
        Transform t = slot.transform;
        Button icon = Btn("Icon", t, 0, 0.1f, -0.1f, 0.4f, 0.3f, slot.GoodsIconPressed);
        slot.Icon = icon.GetComponent<SpriteRenderer>();
        slot.BtnIconCol = icon.GetComponent<BoxCollider2D>();
        slot.CostNumber = Number("Cost", t, 0, -0.2f, -0.05f);
        // The three buy buttons share one place and size, while the lock sits over the icon at z
        // -0.2, in front of it.
        slot.BtnBuyCoins = Btn("BtnBuyCoins", t, 0, -0.2f, -0.1f, 0.45f, 0.15f, slot.BuyBtnPressed).gameObject;
        slot.BtnBuyAdd = Btn("BtnBuyAdd", t, 0, -0.2f, -0.1f, 0.45f, 0.15f, slot.BuyBtnAddPressed).gameObject;
        slot.BtnBuyReal = Btn("BtnBuyReal", t, 0, -0.2f, -0.1f, 0.45f, 0.15f, slot.BuyBtnRealMoneyPressed).gameObject;
        slot.BtnLock = Btn("BtnLock", t, 0, 0.1f, -0.2f, 0.45f, 0.35f, slot.BtnLockPressed).gameObject;
        slot.Check = Art("Check", t, 0.2f, 0.25f, -0.15f);
        slot.PrefCoin = coin;
        return slot.gameObject;
    }

    static StartSceneController BuildStart(Shop shop, GameObject hud)
    {
        var c = Obj("Start", null).AddComponent<StartSceneController>();
        Transform t = c.transform;
        // The back and doors sit far behind, at z 5 and 4. All five buttons are built at the
        // origin.
        Art("StartBack", t, 0, 0, 5);
        c.LeftDoor = Art("StartLeftDoor", t, -0.25f, 0, 4).transform;
        c.RightDoor = Art("StartRightDoor", t, 0.25f, 0, 4).transform;
        // The blocker's 4 by 2 collider is wider than the 3.56 by 2 view and sits in front of the
        // buttons at z -2.
        c.Blocker = Solid("StartBlocker", t, 0, 0, -2, 4, 2);
        c.CoinsCounter = hud;
        c.BtnPlay = Btn("BtnPlay", t, 0, 0, 0, 0.6f, 0.3f, c.btnStartPressed).transform;
        c.Glow = Art("Glow", c.BtnPlay, 0, 0, 0.1f);
        c.BtnSite = Btn("BtnSite", t, 0, 0, 0, 0.25f, 0.2f, c.btnSitePressed).transform;
        c.BtnRate = Btn("BtnRate", t, 0, 0, 0, 0.25f, 0.2f, c.btnRatePressed).transform;
        c.BtnNoAdd = Btn("BtnNoAdd", t, 0, 0, 0, 0.25f, 0.2f, c.btnNoAddPressed).gameObject;
        c.BtnExit = Btn("BtnExit", t, 0, 0, 0, 0.25f, 0.2f, c.btnExitPressed).transform;
        c.ShopGo = shop;
        return c;
    }

    static LobbySceneController BuildLobby(Shop shop, GameObject shopHolder, GameObject[] customers, GameObject hud, SpriteNumber coins)
    {
        var c = Obj("Lobby", null).AddComponent<LobbySceneController>();
        Transform t = c.transform;
        // Each lobby renderer matches one DecorGoods function, and the lobby has two flower
        // renderers.
        shop.lobbyBackground = Art("LobbyBackground", t, 0, 0, 5).GetComponent<SpriteRenderer>();
        shop.lobbyCuppoard = Solid("Cupboard", t, 1.3f, 0.2f, 3, 0.5f, 0.9f, "decor").GetComponent<SpriteRenderer>();
        shop.lobbyFlowers = new[]
        {
            Solid("Flowers1", t, -1.0f, -0.6f, 2.5f, 0.3f, 0.3f, "decor").GetComponent<SpriteRenderer>(),
            Solid("Flowers2", t, 1.6f, -0.6f, 2.5f, 0.3f, 0.3f, "decor").GetComponent<SpriteRenderer>(),
        };
        shop.lobbyReception = Solid("Reception", t, 1.25f, -0.75f, 0.8f, 0.5f, 0.3f, "decor").GetComponent<SpriteRenderer>();
        c.LeftDoor = Art("LeftDoor", t, -1.4f, 0.1f, 3.099f).transform;
        c.RightDoor = Art("RightDoor", t, -1.2f, 0.23f, 3.099f).transform;
        c.EnterPoint1 = Obj("EnterPoint1", t, -1.3f, -0.3f, 2).transform;
        c.EnterPoint2 = Obj("EnterPoint2", t, -0.3f, -0.3f, 1).transform;
        c.EnterPoint3 = Obj("EnterPoint3", t, 0.6f, -0.3f, 1).transform;
        // Cloud1 and Cloud2 overlap at (0.6, 0.35), with Cloud2 0.01 nearer the camera. Both pass
        // customer 2, but they start different scenes.
        c.Clouds = new[]
        {
            Btn("Cloud0", t, -0.3f, 0.35f, 0.5f, 0.5f, 0.3f, () => { c.SetCustomerPressed(1); c.StartScene(2); }).gameObject,
            Btn("Cloud1", t, 0.6f, 0.35f, 0.5f, 0.5f, 0.3f, () => { c.SetCustomerPressed(2); c.StartScene(2); }).gameObject,
            Btn("Cloud2", t, 0.6f, 0.35f, 0.49f, 0.5f, 0.3f, () => { c.SetCustomerPressed(2); c.StartScene(9); }).gameObject,
        };
        c.CoinsCounter = hud;
        c.GameMoneyCounter = coins;
        c.ShopGo = shop;
        c.ShopHolder = shopHolder;
        c.AnimalPrefabs = customers;
        return c;
    }

    static MeasurmentsSceneController BuildMeasurements(GameObject[] customers)
    {
        var c = Obj("Measurements", null).AddComponent<MeasurmentsSceneController>();
        Transform t = c.transform;
        c.ScaleableBack = Art("MeasureBack", t, 0, 0.3f, 1).transform;
        // The character holder is a child of the scalable back, so it takes the back's transform.
        c.character = Obj("CharacterHolder", c.ScaleableBack, 0, -0.3f, -0.1f).AddComponent<CharacterHolder>();
        c.character.AnimalPrefabs = customers;
        c.Meter = Obj("Meter", t);
        Art("Tape", c.Meter.transform, 0, 0.1f, -0.4f);
        c.MeterScroll = Solid("MeterEnd", c.Meter.transform, -0.65f, 0.1f, -0.5f, 0.15f, 0.15f, "meter").transform;
        c.HintMark = Art("HintMark", t, 0.35f, 0.1f, -0.5f);
        return c;
    }

    static DraperySceneController BuildDrapery(Assets assets, Shop shop, GameObject shopHolder)
    {
        var c = Obj("Drapery", null).AddComponent<DraperySceneController>();
        Transform t = c.transform;
        // The table is both the drop place, with tag "dropPlace", and the renderer that shows the
        // chosen textile.
        GameObject table = Solid("Table", t, -0.3f, 0.05f, 2, 2.0f, 1.1f, "dropPlace");
        c.TextileOnTable = table.GetComponent<SpriteRenderer>();
        c.Decol = new[] { Art("Pattern8", table.transform, 0, 0, -0.1f), Art("Pattern9", table.transform, 0, 0, -0.1f), Art("Pattern10", table.transform, 0, 0, -0.1f) };
        c.textile = new DragAndDrop[10];
        c.Locks = new GameObject[4];
        for (int i = 0; i < 10; i++)
        {
            // Fabrics step 0.33 to the right from -1.62, so fabric 10 (i = 9) sits at 1.35, still
            // inside the 1.78 edge.
            float x = -1.62f + 0.33f * i;
            c.textile[i] = Drag("Fabric" + (i + 1), t, x, -0.88f, 0, 0.3f, 0.16f, "test");
            // Each fabric gets a distinct tint from its index: fabric 2 (i = 1) gets (0.37, 0.81,
            // 0.73).
            c.textile[i].GetComponent<SpriteRenderer>().color = new Color((i * 0.37f) % 1, (i * 0.61f + 0.2f) % 1, (i * 0.23f + 0.5f) % 1);
            // Locks cover fabrics 7 to 10 at z -0.5, in front of them. Locks[k] pairs with
            // LockGoods[k], which is ClothGoods[k], fabric7 to fabric10.
            if (i >= 6) c.Locks[i - 6] = Btn("Lock" + (i + 1), t, x, -0.88f, -0.5f, 0.3f, 0.16f, () => c.ShowShop(-0.5f)).gameObject;
        }
        c.LockGoods = new[] { assets.ClothGoods[0], assets.ClothGoods[1], assets.ClothGoods[2], assets.ClothGoods[3] };
        Btn("DraperyShop", t, -1.4f, 0.75f, 0, 0.3f, 0.2f, () => c.ShowShop(0.5f));
        c.MeterMask = Art("MeterMask", t, 0, 0.55f, 0.9f);
        // At x 4 the side panel, and the tools under it, start off the right edge of the view.
        c.SidePanel = Art("SidePanel", t, 4, 0, 0.5f).transform;
        c.Meter = Drag("MeterTool", c.SidePanel, 0, 0.3f, -1.5f, 0.25f, 0.25f, "dropPlace");
        c.Scissors = Drag("ScissorsTool", c.SidePanel, 0, -0.3f, -1.5f, 0.25f, 0.25f, "test");
        // The blocker covers the scissors' spot at z -2, in front of the scissors at -1.5.
        c.Blocker = Btn("ToolBlocker", c.SidePanel, 0, -0.3f, -2, 0.25f, 0.25f, c.WrongTool).gameObject;
        c.MeterLine = Art("MeterLine", t, -0.3f, 0.55f, 1);
        c.MeterScroll = Solid("MeterSlider", c.MeterLine.transform, -0.65f, 0, -1, 0.12f, 0.15f, "meter").transform;
        c.ScissorsLine = new[] { Art("CutLine1", t, -0.6f, 0.05f, 1.5f), Art("CutLine2", t, -0.3f, 0.05f, 1.5f), Art("CutLine3", t, 0, 0.05f, 1.5f) };
        c.ScissorsScroll = Solid("CutSlider", t, 0, -0.65f, -1, 0.15f, 0.15f, "meter").transform;
        c.ScissorsTrigger = Solid("CutMark", t, 0, -0.75f, -0.5f, 0.2f, 0.1f, "trigger").transform;
        c.ShopGO = shop;
        c.ShopHolder = shopHolder;
        return c;
    }

    static void BuildCutting(CuttingSceneController c, Blocker templateBlocker, Assets assets, Transform prefabs)
    {
        Transform t = c.transform;
        c.clothIcon = Art("ClothIcon", t, -1.5f, 0.75f, 0).GetComponent<SpriteRenderer>();
        c.iconSprites = new[] { assets.Sprite("dress0"), assets.Sprite("dress1"), assets.Sprite("dress2") };
        c.Templates = new[] { Template(prefabs, 0), Template(prefabs, 1), Template(prefabs, 2) };

        GameObject panel = Art("CutPanel", t, 4, 0, 0.5f);
        c.Panel = panel.transform;
        // The lambdas read c.Chalk and c.Scissors only when pressed, so the blockers can be built
        // before those fields are assigned just below.
        c.Blocker2 = Btn("ChalkBlocker", c.Panel, 0, 0.3f, -2, 0.25f, 0.25f, () => c.WrongTool(c.Chalk.transform)).gameObject;
        c.Blocker3 = Btn("ScissorsBlocker", c.Panel, 0, -0.3f, -2, 0.25f, 0.25f, () => c.WrongTool(c.Scissors.transform)).gameObject;
        c.Chalk = Drag("Chalk", c.Panel, 0, 0.3f, -1.5f, 0.2f, 0.2f, "test");
        c.Scissors = Drag("Scissors", c.Panel, 0, -0.3f, -1.5f, 0.2f, 0.2f, "test");
        foreach (DragAndDrop tool in new[] { c.Chalk, c.Scissors })
        {
            // Both cutting tools get the same displacement values.
            tool.Displace = 0.1f;
            tool.DisplaceX = 0.2f;
        }
        c.ScissorsAnim = c.Scissors.gameObject.AddComponent<Animation>();
        c.scissorsOpened = Art("ScissorsOpened", c.Scissors.transform, 0, 0, 0);
        c.scissorsClosed = Art("ScissorsClosed", c.Scissors.transform, 0, 0, 0);

        // The template choice: a tab of three buttons, the sold ones under the shop's blockers.
        Transform tab = templateBlocker.transform;
        var tabs = panel.AddComponent<PanelsControl>();
        tabs.FrameTabs = new[] { tab };
        Btn("TemplateTab", c.Panel, 0, 0.8f, -1, 0.25f, 0.25f, () => tabs.ShowTab(0));
        // The template buttons sit at y 0.5, 0.15 and -0.2.
        for (int i = 0; i < 3; i++)
        {
            int n = i;
            Btn("Template" + (i + 1), tab, 0, 0.5f - 0.35f * i, -0.5f, 0.3f, 0.3f, () => c.SelectTemplate(n));
        }
        // BlockedGoods[k] pairs with Blockers[k]: template2's lock covers the second button and
        // template3's lock the third, while the first stays open.
        templateBlocker.BlockedGoods = new[] { assets.ClothGoods[4], assets.ClothGoods[5] };
        templateBlocker.Blockers = new[] { Solid("TemplateLock2", tab, 0, 0.15f, -0.8f, 0.3f, 0.3f), Solid("TemplateLock3", tab, 0, -0.2f, -0.8f, 0.3f, 0.3f) };
        // This blocker spans y -0.4 to 0.7, across all three template buttons, and sits at z -1,
        // in front of the locks at -0.8.
        c.Blocker1 = Solid("TemplateBlocker", tab, 0, 0.15f, -1, 0.35f, 1.1f);
    }

    /// A cutting template: four chalk points, then two schemes for the scissors.
    static GameObject Template(Transform prefabs, int n)
    {
        var tpl = Obj("Template" + n, prefabs).AddComponent<CuttingTemplate>();
        Transform t = tpl.transform;
        tpl.Textile = Art("Textile", t, -0.3f, 0, 1, "textile" + n).transform;
        // The points mark the corners of a rectangle from (-0.9, -0.5) to (0.3, 0.5), and they are
        // traced in order.
        tpl.DrawPoints = Points(t, "Point", true, -0.9f, 0.5f, 0.3f, 0.5f, 0.3f, -0.5f, -0.9f, -0.5f);
        // Lines make an open path, with no segment closing from the last point back to the first.
        // Four points give three lines, at (-0.3, 0.5), (0.3, 0) and (-0.3, -0.5).
        tpl.DrawLines = Lines(t, "Line", true, tpl.DrawPoints);
        tpl.CuttingSchemes = new[] { Scheme(t, "SchemeA", -0.9f, 0.1f, -0.6f, 0.5f), Scheme(t, "SchemeB", 0, 0.5f, 0.3f, 0.1f) };
        return tpl.gameObject;
    }

    static Scheme Scheme(Transform parent, string name, params float[] xy)
    {
        var s = Obj(name, parent).AddComponent<Scheme>();
        s.DrawPoints = Points(s.transform, name + "Point", false, xy);
        s.DrawLines = Lines(s.transform, name + "Line", false, s.DrawPoints);
        // Each scheme's cut piece sits at the scheme's first point, and its points and lines are
        // built inactive.
        s.CutTextile = Art(name + "Piece", s.transform, xy[0], xy[1], 0.9f);
        return s;
    }

    static Transform[] Points(Transform parent, string name, bool active, params float[] xy)
    {
        // Each point is a 0.1 square collider at z -0.2. A trailing odd coordinate is dropped.
        var points = new Transform[xy.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Solid(name + i, parent, xy[2 * i], xy[2 * i + 1], -0.2f, 0.1f, 0.1f).transform;
            points[i].gameObject.SetActive(active);
        }
        return points;
    }

    static Transform[] Lines(Transform parent, string name, bool active, Transform[] points)
    {
        // One line per pair of neighbouring points, placed at their midpoint, so n points give n -
        // 1 lines.
        var lines = new Transform[points.Length - 1];
        for (int i = 0; i < lines.Length; i++)
        {
            Vector3 mid = (points[i].localPosition + points[i + 1].localPosition) / 2;
            lines[i] = Art(name + i, parent, mid.x, mid.y, -0.1f).transform;
            lines[i].gameObject.SetActive(active);
        }
        return lines;
    }

    static ThreadScene BuildThread()
    {
        var c = Obj("Thread", null).AddComponent<ThreadScene>();
        Transform t = c.transform;
        c.TextileHolder = Obj("TextileHolder", t, 0, 0, 1).transform;
        c.Textile = new[] { Art("Seam0", c.TextileHolder, 0, 0, 0).GetComponent<SpriteRenderer>(), Art("Seam1", c.TextileHolder, 0, 0.3f, -0.01f).GetComponent<SpriteRenderer>() };
        GameObject machine = Art("Machine", t, 0, 0.4f, 0.5f);
        c.MashineAnim = machine.AddComponent<Animation>();
        // The needle at y 2 and the colour buttons at y 2.0 (panel 1.5 plus 0.5) start above the
        // view, and the spool at x -2.5 starts left of it. The spool's drop tag matches the
        // needle's tag.
        c.Needle = Solid("Needle", t, 0, 2, 0, 0.3f, 0.3f, "dropPlace").transform;
        c.ThreadDAD = Drag("Spool", t, -2.5f, 0, 0, 0.3f, 0.3f, "dropPlace");
        c.Thread = c.ThreadDAD.transform;
        c.ThreadSprite1 = Art("ThreadSprite1", c.Thread, 0, 0.1f, -0.01f).GetComponent<SpriteRenderer>();
        c.ThreadSprite2 = Art("ThreadSprite2", c.Thread, 0, 0, -0.01f).GetComponent<SpriteRenderer>();
        c.ThreadSprite3 = Art("ThreadSprite3", c.Thread, 0, -0.1f, -0.01f).GetComponent<SpriteRenderer>();
        c.BlackScreenSprite = Art("ThreadShade", t, 0, 0, -0.5f).GetComponent<SpriteRenderer>();
        // The colour order matches the buttons: ThreadColor1 passes 0 for red, up to ThreadColor4
        // passing 3 for black.
        c.ThreadsColor = new[] { Color.red, Color.green, Color.yellow, Color.black };
        c.Panel = Obj("ThreadPanel", t, 0, 1.5f, -1).transform;
        for (int i = 0; i < 4; i++)
        {
            int n = i;
            Btn("ThreadColor" + (i + 1), c.Panel, -0.6f + 0.4f * i, 0.5f, 0, 0.3f, 0.3f, () => c.BtnThreadPressed(n));
        }
        c.LeftBtn = Btn("MachineLeft", t, -0.5f, -0.65f, -1, 0.3f, 0.2f, c.btnPressed).transform;
        c.RightBtn = Btn("MachineRight", t, 0.5f, -0.65f, -1, 0.3f, 0.2f, c.btnPressed).transform;
        // The holder is the button: its press animation resets its own scale, not the knot's.
        c.UzelHolder = Btn("KnotHolder", t, 0, 0, -1.5f, 0.4f, 0.4f, c.btnUzelPressed).gameObject;
        c.UzelObject = Art("Knot", c.UzelHolder.transform, 0, 0, 0).transform;
        // The progress bar also starts above the view, with its mask 0.75 to its left.
        c.ProgressBar = Art("ProgressBar", t, 1.3f, 1.3f, 0.5f).transform;
        c.ProgressBarMask = Art("ProgressBarMask", c.ProgressBar, -0.75f, 0, -0.01f).transform;
        return c;
    }

    static IroningSceneController BuildIroning(GameObject[] dresses)
    {
        var c = Obj("Ironing", null).AddComponent<IroningSceneController>();
        c.Panel = Art("IronPanel", c.transform, 4, 0, 0.5f).transform;
        c.IronDAD = Drag("Iron", c.Panel, 0, 0, -1.5f, 0.3f, 0.2f, "test");
        c.AnimatedSteam = Art("Steam", c.IronDAD.transform, 0, 0.15f, 0);
        // The iron panel starts off the right edge at x 4, and the dresses are the same objects
        // decoration uses.
        c.ClothObjects = dresses;
        return c;
    }

    static DecorationSceneController BuildDecoration(GameObject[] dresses, Transform prefabs)
    {
        var c = Obj("Decoration", null).AddComponent<DecorationSceneController>();
        Transform t = c.transform;
        c.ClothObjects = dresses;
        // The decor prefabs live under the inactive Prefabs holder with their colliders disabled.
        // DecorPrefs order, bow then button, matches CreateDecor(0) and CreateDecor(1).
        GameObject bow = Solid("Bow", prefabs, 0, 0, 0, 0.25f, 0.2f, "decor");
        GameObject button = Solid("DressButton", prefabs, 0, 0, 0, 0.15f, 0.15f, "decorButton");
        Art("ButtonThread", button.transform, 0, 0, -0.01f).SetActive(false);
        foreach (GameObject d in new[] { bow, button }) d.GetComponent<BoxCollider2D>().enabled = false;
        c.DecorPrefs = new[] { bow, button };

        c.Panels = Obj("DecorPanels", t).AddComponent<PanelsControl>();
        Transform holder = Art("DecorHolder", t, 4, 0, 0.5f).transform;
        c.Panels.FrameHolders = new[] { holder };
        Btn("DecorBow", holder, 0, 0.3f, -1, 0.3f, 0.3f, () => c.CreateDecor(0));
        Btn("DecorButton", holder, 0, -0.1f, -1, 0.3f, 0.3f, () => c.CreateDecor(1));
        Btn("PhotoButton", t, -1.4f, 0.75f, -0.5f, 0.25f, 0.2f, c.Screenshot);
        // The Done button goes through ScenesManager.Manager, read when pressed.
        Btn("DoneButton", t, -1.5f, -0.8f, -0.5f, 0.25f, 0.2f, () => ScenesManager.Manager.NextScene());

        // The sewing needle starts off the left edge, at x -2.1.
        c.NeedleDAD = Drag("SewingNeedle", t, -2.1f, 0, -2, 0.2f, 0.2f, "test");
        c.NeedleGO = c.NeedleDAD.gameObject;
        c.NeedleAnimGO = Art("NeedleWork", t, 0, 0, -2.5f);
        c.NeedleAnim = c.NeedleAnimGO.AddComponent<Animation>();
        c.BlackScreen = Art("DecorShade", t, 0, 0, -1.5f);
        c.Bucket = Art("Bucket", t, -1.4f, -0.7f, 0.5f).transform;
        c.ArrowTrigger = Solid("Handle", t, 0, 0, 0, 0.15f, 0.15f, "scroll").transform;
        c.Hints = new[] { Art("DecorHint", t, 1.0f, 0.3f, -0.5f).transform };
        return c;
    }

    static CashSceneController BuildCash(Shop shop, Transform prefabs, GameObject coin, SpriteNumber hudCoins, Transform counterCoin)
    {
        var c = Obj("Cash", null).AddComponent<CashSceneController>();
        Transform t = c.transform;
        Art("CashDesk", t, 0, -0.5f, 3);
        c.Cashbox = Art("Cashbox", t, -0.7f, -0.5f, 1);
        string[] bills = { "dollar1", "dollar2", "dollar5", "dollar10" };
        for (int i = 0; i < bills.Length; i++)
            Solid(bills[i] + "Slot", t, -1.3f + 0.3f * i, -0.1f, 0.5f, 0.25f, 0.3f, bills[i] + "drop");
        c.dollar1 = Drag("dollar1", prefabs, 0, 0, 0, 0.3f, 0.15f, "test", "dollar1").gameObject;
        c.dollar2 = Drag("dollar2", prefabs, 0, 0, 0, 0.3f, 0.15f, "test", "dollar2").gameObject;
        c.dollar5 = Drag("dollar5", prefabs, 0, 0, 0, 0.3f, 0.15f, "test", "dollar5").gameObject;
        c.dollar10 = Drag("dollar10", prefabs, 0, 0, 0, 0.3f, 0.15f, "test", "dollar10").gameObject;
        c.dollar20 = Drag("dollar20", prefabs, 0, 0, 0, 0.3f, 0.15f, "test", "dollar20").gameObject;
        c.Check = Art("Receipt", t, 0, 0.5f, 0.5f);
        c.cost = Number("Price", t, 0.3f, 0.7f, 0);
        c.moneyCounterNumber = hudCoins;
        c.PrefCoin = coin;
        c.CounterCoin = counterCoin;
        c.ShopGO = shop;
        // This curve overshoots to 1.15 at 0.7 before settling at 1. The bag's path rises 0.2 at
        // half time and returns, while moving 2.5 to the right.
        c.sinCurve = Curve(0, 0, 0.7f, 1.15f, 1, 1);
        c.ProductBag = Art("ProductBag", t, 1, 0.4f, 2.5f).transform;
        c.bag_x = Curve(0, 0, 1, 2.5f);
        c.bag_y = Curve(0, 0, 0.5f, 0.2f, 1, 0);
        return c;
    }

    static MapSceneController BuildMap()
    {
        var c = Obj("Map", null).AddComponent<MapSceneController>();
        c.SceneTransform = Obj("MapView", c.transform).transform;
        Transform v = c.SceneTransform;
        Art("MapBack", v, 0, 0, 3);
        // Reception is a button that starts the next scene. The taxi starts at x -2.5, off the
        // left edge.
        c.ReceptionCollider = Btn("Reception", v, 0.5f, 0.2f, 1, 0.6f, 0.5f, c.StartNextScene).gameObject;
        c.Taxi = Art("Taxi", v, -2.5f, -0.33f, 1).transform;
        c.Customer = Art("MapCustomer", v, -0.9f, -0.3f, 0.5f).transform;
        c.CustomerCloud = Art("MapCloud", v, -0.5f, 0.2f, 0.5f);
        // The shade is parented to the controller, not the map view, so moving the view leaves it
        // in place.
        c.BlackScreen = Art("MapShade", c.transform, 0, 0, -1);
        return c;
    }

    static HeaddressSceneController BuildHeaddress(Transform prefabs)
    {
        var c = Obj("Headdress", null).AddComponent<HeaddressSceneController>();
        Transform t = c.transform;
        c.ClothObjects = new GameObject[3];
        c.ReplaceSprite = new Sprite[3];
        for (int i = 0; i < 3; i++)
        {
            // The three hat bases are prefabs tagged "cloth", with ReplaceSprite[i] holding the
            // matching sprite "hat1" to "hat3".
            c.ClothObjects[i] = Solid("HatBase" + (i + 1), prefabs, 0, 0, 0, 1.0f, 0.8f, "cloth");
            c.ReplaceSprite[i] = Kit.Assets.Sprite("hat" + (i + 1));
        }
        c.DecorPrefs = new GameObject[3];
        string[] decor = { "Feather", "Flower", "Ribbon" };
        for (int i = 0; i < 3; i++)
        {
            c.DecorPrefs[i] = Solid(decor[i], prefabs, 0, 0, 0, 0.2f, 0.2f, "decor");
            c.DecorPrefs[i].GetComponent<BoxCollider2D>().enabled = false;
        }
        c.ObjectsToReplace = new[] { Art("Hat", t, 0, 0.1f, 1.2f).GetComponent<SpriteRenderer>() };
        c.Mask = Obj("HatMask", t, 0, 0.1f, 1.2f).AddComponent<SpriteMask>();
        c.TextureDecol = new[] { Art("HatTexture1", t, 0, 0.1f, 1.1f), Art("HatTexture2", t, 0, 0.1f, 1.1f), Art("HatTexture3", t, 0, 0.1f, 1.1f) };
        // Colours come from the index modulo 1: i = 2 gives (0.58, 0.06, 0.42), and i = 0 gives
        // black. Index 13 is then overwritten with white.
        c.Colors = new Color[14];
        for (int i = 0; i < 14; i++) c.Colors[i] = new Color((i * 0.29f) % 1, (i * 0.53f) % 1, (i * 0.71f) % 1);
        c.Colors[13] = Color.white;
        c.Bucket = Art("HatBucket", t, -1.4f, -0.7f, 0.5f).transform;

        c.Panels = Obj("HatPanels", t).AddComponent<PanelsControl>();
        Transform bases = Art("BaseHolder", t, 4, 0, 0.5f).transform;
        Transform colours = Art("ColourHolder", t, 4, 0, 0.5f).transform;
        Transform decors = Art("HatDecorHolder", t, 4, 0, 0.5f).transform;
        c.Panels.FrameHolders = new[] { bases, colours, decors };
        for (int i = 0; i < 3; i++)
        {
            int n = i;
            Btn("HatBaseButton" + (i + 1), bases, 0, 0.4f - 0.4f * i, -1, 0.3f, 0.3f, () => c.ReplaceObject0(n));
        }
        for (int i = 0; i < 12; i++)
        {
            int n = i;
            // Twelve colour buttons in two columns at x -0.09 and 0.09. Integer division puts each
            // pair on a row, so i = 10 and 11 share y 0.75 - 0.27 * 5 = -0.6.
            Btn("HatColour" + i, colours, i % 2 == 0 ? -0.09f : 0.09f, 0.75f - 0.27f * (i / 2), -1, 0.16f, 0.16f, () => c.SetColor(n));
        }
        // The three decor holders, like the base and colour holders, start off the right edge at x
        // 4.
        Btn("HatDecor1", decors, 0, 0.4f, -1, 0.3f, 0.3f, () => c.ReplaceObject1(0));
        Btn("HatDecor2", decors, 0, 0, -1, 0.3f, 0.3f, () => c.ReplaceObject2(1));
        Btn("HatDecor3", decors, 0, -0.4f, -1, 0.3f, 0.3f, () => c.ReplaceObject3(2));
        Btn("HatNext", t, -1.5f, -0.8f, -0.5f, 0.25f, 0.2f, c.NextStage);
        Btn("HatClear", t, -1.4f, 0.75f, -0.5f, 0.25f, 0.2f, () => c.ClearSprt(0));
        return c;
    }
}
