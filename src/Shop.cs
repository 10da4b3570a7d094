/*
 * Defines shop items as ScriptableObject assets, plus a shop panel that lists them, applies their
 * effects and keeps coins and lobby decoration in PlayerPrefs. Awake restores each item's Enabled
 * flag from PlayerPrefs and the full-app flag, then applies the saved lobby sprites. ShowShop(int)
 * slides the panel in and builds one tab of slots through CreateGoods. Update and DeltaTab scroll
 * those slots, while GoodsFunctional applies an item's effect and refreshes them. The shared
 * OnMove flag blocks the show animations while another panel move is running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Describes one shop item. Because it is a ScriptableObject, run-time changes to Enabled go to the
/// shared asset instance that every array referencing it sees.
/// </summary>
[CreateAssetMenu]
public class Goods : ScriptableObject
{
    public int Cost;
    public Sprite Icon;
    public GameObject IconGO;
    public int CoinsEarning;
    public Sprite ObjectSprite;
    public GoodsFunction Functional;
    public GoodsType Type;
    public bool Enabled;
    public bool EnabledFromStart;
}

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Set when the shop is shown. It is cleared half way through HideShop and in CloseAll.
    /// </summary>
    public static bool ShopShowed = false;
    public Shop Instance;
    public Transform CoinsFrame;
    public Goods[] ClothGoods;
    public Goods[] DecorGoods;
    public Goods[] CoinsGoods;
    public GameObject[] Tabs;
    public GameObject[] Slots;

    public GameObject pref_Slot;
    public Transform SlotsParent;
    public Transform Scroll;
    public GameObject ScrollLine;
    public SpriteNumber MoneyCounter;
    public SpriteNumber[] GameMoneyCounters;

    public SpriteRenderer lobbyBackground;
    public SpriteRenderer lobbyCuppoard;
    public SpriteRenderer[] lobbyFlowers;
    public SpriteRenderer lobbyReception;

    public Goods AddGoods;
    public Goods RealMoneyGoods;
    public ButtonsManager btnManagerGO;
    public Blocker BlockerGO;

    bool OnDrag;
    float scroll_pos_y;
    float scroll_min_y;
    /// <summary>
    /// Grows by 0.6 per row wrap in CreateGoods and scales how far SlotsParent moves across the
    /// full scroll range.
    /// </summary>
    float scroll_multiplier;
    float scroll_delta;
    public GameObject[] Masks;
    /// <summary>
    /// Drag sensitivity: pointer travel is multiplied by this to get scroll travel. ShowTab sets
    /// 0.3 for tab 1 and 0.2 otherwise.
    /// </summary>
    float ScrollMultipier = 0.3f;

    private bool OnMove;
    /// <summary>
    /// Hides the shop without restoring the masks. After 0.5 s it raises the coins frame from 3
    /// units below to the centre. A call made while OnMove is set does nothing.
    /// </summary>
    IEnumerator ShowCoinsFrameTimer()
    {
        if (!OnMove)
        {
            SoundManager.PlaySound("panelIn");
            OnMove = true;
            StartCoroutine(HideShop(false));
            yield return new WaitForSeconds(0.5F);

            MoveControl.Instance.Move(CoinsFrame, Vector3.down * 3 + Vector3.back * 4, Vector3.zero + Vector3.back * 4);

            yield return new WaitForSeconds(1f);
            OnMove = false;
        }
    }
    public void CloseAll()
    {
        ShopShowed = false;
        // Destroys the slots at once and parks the panel and the coins frame off screen without
        // animation.
        for (int i = Slots.Length - 1; i > -1; i--)
        {
            Destroy(Slots[i]);
        }
        CoinsFrame.position = Vector3.down * 3 + Vector3.back * 4;
        transform.position = Vector3.down * 10 + Vector3.back * 3;
    }

    IEnumerator HideCoinsFrame()
    {
        SoundManager.PlaySound("close");
        OnMove = true;
        MoveControl.Instance.Move(CoinsFrame, CoinsFrame.transform.position, Vector3.down * 3 + Vector3.back * 4);

        yield return new WaitForSeconds(1f);
        OnMove = false;
        // Reopens the shop on tab 2, the CoinsGoods list.
        ShowShop(2);
    }
    /// <summary>
    /// ShopShowed is set even when OnMove blocks the slide. The masks are turned off either way,
    /// after the 1 s slide when it runs.
    /// </summary>
    IEnumerator ShowShop()
    {
        ShopShowed = true;
        if (!OnMove)
        {
            OnMove = true;

            MoveControl.Instance.Move(transform, Vector3.down * 3 + Vector3.back * 3, Vector3.zero + Vector3.back * 3 + Vector3.up * 0.07F);

            yield return new WaitForSeconds(1f);
            OnMove = false;
        }
        foreach (GameObject go in Masks)
        {
            go.SetActive(false);
        }
    }
    IEnumerator OnMoveOff()
    {
        yield return new WaitForSeconds(1f);
        OnMove = false;

    }
    IEnumerator HideShop(bool showMasks)
    {
        SoundManager.PlaySound("close");
        for (int i = Slots.Length - 1; i > -1; i--)
        {
            Destroy(Slots[i]);
        }

        OnMove = true;

        MoveControl.Instance.Move(transform, transform.position, Vector3.down * 3 + Vector3.back * 3);
        yield return new WaitForSeconds(.5F);
        ShopShowed = false;
        if (showMasks)
        {
            foreach (GameObject go in Masks)
            {
                go.SetActive(true);
            }
        }
        yield return new WaitForSeconds(.5F);
        // After both half-second waits the panel is parked far below, at y = -25.
        transform.position = Vector3.down * 25;
        OnMove = false;
    }
    void Awake()
    {
        UpdateCoinsCounter();

        foreach (Goods go in ClothGoods)
        {
            // An item ends up Enabled when its name has a nonzero PlayerPrefs int or it was
            // already Enabled. This loop never turns an item off.
            if (PlayerPrefs.GetInt(go.name) == 0 && !go.Enabled)
            {
                go.Enabled = false;
            }
            else
            {
                go.Enabled = true;
            }
        }
        foreach (Goods go in DecorGoods)
        {
            if (PlayerPrefs.GetInt(go.name) == 0 && !go.Enabled)
            {
                go.Enabled = false;
            }
            else
            {
                go.Enabled = true;
            }
        }
        // Only CoinsGoods entries are null-checked. CreateGoods also treats null entries as layout
        // gaps.
        foreach (Goods go in CoinsGoods)
        {
            if (go != null)
            {
                if (PlayerPrefs.GetInt(go.name) == 0 && !go.Enabled)
                {
                    go.Enabled = false;
                }
                else
                {
                    go.Enabled = true;
                }
            }
        }
        // With fullApp at 1, every ForFullApp item is enabled on top of its saved state.
        foreach (Goods go in ClothGoods)
        {

            if ((PlayerPrefs.GetInt("fullApp") == 1 && go.Type == GoodsType.ForFullApp) )
            {
                go.Enabled = true;
            }
        }
        foreach (Goods go in DecorGoods)
        {

            if ((PlayerPrefs.GetInt("fullApp") == 1 && go.Type == GoodsType.ForFullApp) )
            {
                go.Enabled = true;
            }
        }
        foreach (Goods go in CoinsGoods)
        {
            if (go != null)
            {
                if ((PlayerPrefs.GetInt("fullApp") == 1 && go.Type == GoodsType.ForFullApp) )
                {
                    go.Enabled = true;
                }
            }
        }

        Instance = this;
        LoadLobby();
    }
    public void Close()
    {
        StartCoroutine(HideShop(true));
    }

    public void CloseCoinsFrame()
    {
        StartCoroutine(HideCoinsFrame());
    }
    public void ShowCoinsFrame()
    {
        StartCoroutine(ShowCoinsFrameTimer());
    }

    /// <summary>
    /// Activating the object first lets StartCoroutine run, because Unity cannot start coroutines
    /// on an inactive object.
    /// </summary>
    public void ShowShop(int numb)
    {
        gameObject.SetActive(true);
        UpdateCoinsCounter();
        StartCoroutine(ShowShop());
        ShowTab(numb);

        SoundManager.PlaySound("panelIn");

    }

    public void BtnAddPressed()
    {
        Debug.Log("watchadd");
        GoodsFunctional(AddGoods);
        UpdateShop();
    }
    public void BtnRealMoneyPressed()
    {
        print("get real money");
        GoodsFunctional(RealMoneyGoods);
        UpdateShop();
    }

    /// <summary>
    /// Lays out slots in three columns at x = -0.55, 0 and 0.55, moving to a row 0.65 lower once x
    /// passes 0.55. A null entry does not advance x, so the next item takes its place. When the
    /// entry two ahead is null, the current item moves to x = -0.27. For [A, B, null, C]: A goes to
    /// -0.27, B to 0.28, then the row wraps, and the null slot and C both sit at -0.55 on the next
    /// row.
    /// </summary>
    public void CreateGoods(int numb)
    {
        scroll_multiplier = 0;
        Goods[] goods = new Goods[0];
        if (numb == 0) { goods = ClothGoods; }
        else if (numb == 1) { goods = DecorGoods; }
        else if (numb == 2) { goods = CoinsGoods; }

        for (int i = Slots.Length - 1; i > -1; i--)
        {
            Destroy(Slots[i]);
        }
        Slots = new GameObject[goods.Length];
        float x = -.55f;
        float y = 0.25f;
        for (int i = 0; i < Slots.Length; i++)
        {
            if (i < Slots.Length - 2)
            {
                if (goods[i + 2] == null)
                {
                    x = -0.27f;
                }
            }

            Slots[i] = Instantiate(pref_Slot, SlotsParent);
            Slots[i].transform.localPosition = new Vector3(x, y, -1);

            if (goods[i] == null) { x -= 0.55f; }
            x += .55f;
            if (x > .55f)
            {
                scroll_multiplier += .6f;

                x = -.55f;
                y -= .65f;
            }
            // The scroll line appears only after three row wraps (1.8); two wraps give 1.2, below
            // the 1.5 threshold.
            if (scroll_multiplier < 1.5f) { ScrollLine.SetActive(false); }
            else
            {
                ScrollLine.SetActive(true);
            }
        }

        for (int i = 0; i < Slots.Length; i++)
        {
            Slot slot = Slots[i].GetComponent<Slot>();
            slot.ParentShop = this;
            if (Slots[i] != null)
            {
                // SetGood receives i - 2, e.g. -2 for the first slot.
                slot.SetGood(goods[i], i - 2);
            }
            else
            {
                Destroy(Slots[i]);
            }




        }
    }

    /// <summary>
    /// Refreshes the coin counters, then calls SetGood again on each remaining slot with the goods
    /// it already holds.
    /// </summary>
    public void UpdateShop()
    {
        UpdateCoinsCounter();
        for (int i = 0; i < Slots.Length; i++)
        {
            if (Slots[i] != null)
            {
                Slot slot = Slots[i].GetComponent<Slot>();
                slot.ParentShop = this;
                slot.SetGood(slot.SlotGoods);
            }
        }
    }

    public void BtnClosePressed()
    {

    }

    /// <summary>
    /// Applies saved lobby choices. For each decor item, a default name is written first if no name
    /// is stored under its function's key. The item whose asset name equals the stored name then
    /// supplies the sprite.
    /// </summary>
    void LoadLobby()
    {
        foreach (Goods go in DecorGoods)
        {

            switch (go.Functional)
            {
                case GoodsFunction.lobbyBackground:
                    if (PlayerPrefs.GetString("lobbyBackground") == "")
                    {
                        PlayerPrefs.SetString("lobbyBackground", "background1");
                    }
                    if (PlayerPrefs.GetString("lobbyBackground") == go.name)
                    {
                        lobbyBackground.sprite = go.ObjectSprite;
                    }
                    break;
                case GoodsFunction.lobbyCuppoard:
                    if (PlayerPrefs.GetString("lobbyCuppoard") == "")
                    {
                        PlayerPrefs.SetString("lobbyCuppoard", "cupboard1");
                    }
                    if (PlayerPrefs.GetString("lobbyCuppoard") == go.name)
                    {

                        lobbyCuppoard.sprite = go.ObjectSprite;
                    }
                    break;
                case GoodsFunction.lobbyFlowers:
                    if (PlayerPrefs.GetString("lobbyFlowers") == "")
                    {
                        PlayerPrefs.SetString("lobbyFlowers", "flowers1");
                    }
                    if (PlayerPrefs.GetString("lobbyFlowers") == go.name)
                    {
                        foreach (SpriteRenderer rend in lobbyFlowers)
                        {
                            rend.sprite = go.ObjectSprite;
                        }
                    }
                    break;
                case GoodsFunction.lobbyReception:
                    if (PlayerPrefs.GetString("lobbyReception") == "")
                    {
                        PlayerPrefs.SetString("lobbyReception", "reception1");
                    }
                    if (PlayerPrefs.GetString("lobbyReception") == go.name)
                    {
                        lobbyReception.sprite = go.ObjectSprite;
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Applies and saves an item's effect. Decor items swap the lobby sprite and store the asset
    /// name under the keys LoadLobby reads. giveCoins adds CoinsEarning to the saved coin count,
    /// and Cloth only refreshes the blocker.
    /// </summary>
    public void GoodsFunctional(Goods goods)
    {
        Debug.LogError("QQQ = " + goods.Functional);
        switch (goods.Functional)
        {
            case GoodsFunction.lobbyBackground:
                lobbyBackground.sprite = goods.ObjectSprite;
                PlayerPrefs.SetString("lobbyBackground", goods.name);
                break;
            case GoodsFunction.lobbyCuppoard:
                lobbyCuppoard.sprite = goods.ObjectSprite;
                PlayerPrefs.SetString("lobbyCuppoard", goods.name);
                break;
            case GoodsFunction.lobbyFlowers:
                PlayerPrefs.SetString("lobbyFlowers", goods.name);
                foreach (SpriteRenderer rend in lobbyFlowers)
                {
                    rend.sprite = goods.ObjectSprite;
                }
                break;
            case GoodsFunction.lobbyReception:
                PlayerPrefs.SetString("lobbyReception", goods.name);
                lobbyReception.sprite = goods.ObjectSprite;
                break;
            case GoodsFunction.giveCoins:
                PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + goods.CoinsEarning);
                break;
            case GoodsFunction.Cloth:
                BlockerGO.Refresh();
                break;
            case GoodsFunction.FullApp:
                // The bonus is paid only while firstGotoRate is 0, and the key is then set to 1,
                // so repeated presses pay it once.
                if(!PlayerPrefs.HasKey("firstGotoRate"))
                {
                    PlayerPrefs.SetInt("firstGotoRate", 0);
                }
                if(PlayerPrefs.GetInt("firstGotoRate")==0)
                {
                    PlayerPrefs.SetInt("firstGotoRate", 1);
                    PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + goods.CoinsEarning);
                }
                YManager.RateApp();
                // Each FullApp press flips fullApp between 0 and 1. The loops below enable
                // ForFullApp items only when the new value is 1.
                if (PlayerPrefs.GetInt("fullApp") == 0)
                {
                    PlayerPrefs.SetInt("fullApp", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("fullApp", 0);
                }
                goods.Enabled = false;
                foreach (Goods go in ClothGoods)
                {

                    if ((PlayerPrefs.GetInt("fullApp") == 1 && go.Type == GoodsType.ForFullApp) )
                    {
                        go.Enabled = true;
                    }
                }
                foreach (Goods go in DecorGoods)
                {

                    if ((PlayerPrefs.GetInt("fullApp") == 1 && go.Type == GoodsType.ForFullApp) )
                    {
                        go.Enabled = true;
                    }
                }
                foreach (Goods go in CoinsGoods)
                {
                    if (go != null)
                    {
                        if ((PlayerPrefs.GetInt("fullApp") == 1 && go.Type == GoodsType.ForFullApp) )
                        {
                            go.Enabled = true;
                        }
                    }
                }
                BlockerGO.Refresh();
                break;
        }
        UpdateShop();
    }
    /// <summary>
    /// Closes the shop after 0.5 s, waits 1 s more for the hide to finish, then switches to scene
    /// index 3.
    /// </summary>
    IEnumerator NextSceneDelay()
    {

        yield return new WaitForSeconds(.5F);
        Close();
        yield return new WaitForSeconds(1F);
        ScenesManager.Manager.SwitchScene(3);
    }
    public void UpdateCoinsCounter()
    {
        MoneyCounter.Set(PlayerPrefs.GetInt("coins"));
        foreach (SpriteNumber num in GameMoneyCounters)
        {
            num.Set(PlayerPrefs.GetInt("coins"));
        }
    }
    /// <summary>
    /// Rebuilds the slots for tab numb, then scrolls to delta. SlotsParent's y becomes (0.5 -
    /// delta) * scroll_multiplier. For example, delta -0.5 with two wraps (1.2) lifts the slots by
    /// 1.2.
    /// </summary>
    public void ShowTab(int numb, float delta)
    {
        if(numb == 1)
        {
            ScrollMultipier = 0.3f;
        }
        else
        {
            ScrollMultipier = 0.2f;
        }
        SoundManager.PlaySound("btnNext");
        Scroll.localPosition = new Vector3(Scroll.localPosition.x, 0.5f, Scroll.localPosition.z);
        SlotsParent.localPosition = Vector3.zero;
        CreateGoods(numb);
        gameObject.SetActive(true);
        for (int i = 0; i < Tabs.Length; i++)
        {
            if (i == numb) { Tabs[i].SetActive(true); }
            else { Tabs[i].SetActive(false); }
        }
        Scroll.localPosition = new Vector3(Scroll.localPosition.x, delta, Scroll.localPosition.z);
        SlotsParent.localPosition = Vector3.up * (0.5f - delta) * scroll_multiplier;
    }
    /// <summary>
    /// Same bar-to-content mapping as ShowTab, without rebuilding the slots.
    /// </summary>
    public void DeltaTab(float delta)
    {
        Scroll.localPosition = new Vector3(Scroll.localPosition.x, delta, Scroll.localPosition.z);
        SlotsParent.localPosition = Vector3.up * (0.5f - delta) * scroll_multiplier;
    }
    /// <summary>
    /// Opens a tab at the top: delta 0.5 gives no content offset.
    /// </summary>
    public void ShowTab(int numb)
    {
        ShowTab(numb, 0.5f);
    }

    Collider2D col;
    Vector3 StartPos;
    /// <summary>
    /// Waits one frame after release before re-enabling the scroll handle's collider.
    /// </summary>
    IEnumerator DelayColliderEnable()
    {
        yield return null;
        if (col != null) col.enabled = true;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null && hit.transform.CompareTag("scroll"))
            {
                // A press on the "scroll" handle records the start point and the bar's current y.
                // It also disables the handle's collider until the pointer moves more than 0.05
                // units or one frame after release.
                OnDrag = true;
                StartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                scroll_delta = Scroll.localPosition.y;
                col = hit.collider;
                col.enabled = false;
            }
        }



        // The bar's y is its saved y plus pointer travel since the press times ScrollMultipier,
        // clamped to [-0.5, 0.5]. From 0.5, moving up by 1 at 0.3 gives 0.2. It is computed every
        // frame but applied only while dragging.
        scroll_pos_y = scroll_delta + (StartPos.y - Camera.main.ScreenToWorldPoint(Input.mousePosition).y) * ScrollMultipier;
        scroll_pos_y = Mathf.Clamp(scroll_pos_y, -0.5f, 0.5f);

        if (Input.GetMouseButtonUp(0))
        {
            OnDrag = false;
            StartCoroutine(DelayColliderEnable());
        }


        if (OnDrag)
        {
            if (Vector3.Magnitude(StartPos - Camera.main.ScreenToWorldPoint(Input.mousePosition)) > 0.05f)
            {
                col.enabled = true;
            }
            Scroll.localPosition = new Vector3(Scroll.localPosition.x, scroll_pos_y, Scroll.localPosition.z);
            SlotsParent.localPosition = Vector3.up * (0.5f - scroll_pos_y) * scroll_multiplier;
        }
    }
}
