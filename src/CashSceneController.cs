/*
 * Runs one checkout round: it picks a random price, lays out banknotes and coins that add up to
 * it, and waits until the player has dragged every piece onto the slot with the matching drop tag.
 * Init clears the previous round's money and restarts MainLoop, which fills MoneyOnTable and
 * MoneyOnTableDAD; ThrowMoney removes pieces from both lists as they are dropped. When the lists
 * are empty, the cashbox slides back, the price is added to the saved "coins" total, coins fly to
 * the counter, the bag animates away and scene 1 is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CashSceneController : MonoBehaviour, IInitiable
{
    /// <summary>
    /// Overwritten at the start of each round and counted down to zero while the change is laid
    /// out.
    /// </summary>
    public int MoneyCounter = 37;
    
    public GameObject MoneyHolder;
    public GameObject Check;
    public GameObject Cashbox;
    public List<GameObject> MoneyOnTable;
    public GameObject dollar1;
    public GameObject dollar2;
    public GameObject dollar5;
    public GameObject dollar10;
    public GameObject dollar20;

    public List<DragAndDrop> MoneyOnTableDAD;

    public SpriteNumber cost;
    public SpriteNumber moneyCounterNumber;
    
    public GameObject PrefCoin;
    public Transform CounterCoin;

    public Shop ShopGO;
    
    public AnimationCurve sinCurve;
    
    
    public Transform ProductBag;
    public AnimationCurve bag_x;
    public AnimationCurve bag_y;
    
    /// <summary>
    /// Spawns one coin that moves from the cashbox toward the right screen edge, grows, shrinks
    /// away, pulses the counter icon and is destroyed about 2.25 seconds after starting.
    /// </summary>
    private IEnumerator CoinFly()
    {
        SoundManager.PlaySound("coinFly");
        var go = Instantiate(PrefCoin, transform);
        MoveControl.Instance.Move(go.transform,
            Cashbox.transform.position + Vector3.forward,
            Vector3.right * (ScreenEdge.Right - 0.4f) + Vector3.up*0.9f + Vector3.back*5.5f);
        MoveControl.Instance.ScaleAnim(go.transform,  Vector3.one * 0.2f, Vector3.one, 4f);
        yield return new WaitForSeconds(0.75f);
        MoveControl.Instance.ScaleAnim(go.transform, Vector3.one, Vector3.zero, 4f);
        yield return new WaitForSeconds(0.25f);
        MoveControl.Instance.ScaleAnim(CounterCoin, Vector3.one * 0.5f, Vector3.one * 1f, 4f);
        yield return new WaitForSeconds(0.25f);
        MoveControl.Instance.ScaleAnim(CounterCoin, Vector3.one * 1f, Vector3.one * 0.5f, 4f);
        yield return new WaitForSeconds(1f);
        Destroy(go);
    }
    
    public void Init()
    {
        if (MoneyHolder != null)
        {
            // Money pieces are children of this holder, so destroying it clears any left from an
            // interrupted round.
            Destroy(MoneyHolder);
        }
        MoneyHolder = new GameObject();
        MoneyHolder.transform.SetParent(transform);
        MoneyHolder.name = "MoneyHolder";

        // Stops a running MainLoop and its ThrowMoney and CoinFly coroutines before a new round
        // starts.
        StopAllCoroutines();
        StartCoroutine(MainLoop());
    }

    private IEnumerator ThrowMoney(Transform money, Transform place)
    {
        // StartCoroutine runs this up to the first yield during MainLoop's foreach over
        // MoneyOnTableDAD, so waiting a frame keeps the list from changing while it is enumerated.
        yield return null;
        MoneyOnTable.Remove(money.gameObject);
        MoneyOnTableDAD.Remove(money.GetComponent<DragAndDrop>());
        // Disabling the collider means raycasts no longer hit the piece while it flies into the
        // slot.
        money.GetComponent<Collider2D>().enabled = false;
        MoveControl.Instance.Move(money, money.position, place.position + Vector3.up * 0.2f + Vector3.back, 4f);
        MoveControl.Instance.ScaleAnim(money, Vector3.one, Vector3.one * 1.2f, 4f);
        MoveControl.Instance.RotateAnim(money, money.eulerAngles, Vector3.forward*90f, 4f);
        yield return new WaitForSeconds(0.25f);
        MoveControl.Instance.Move(money, money.position, place.position);
        MoveControl.Instance.ScaleAnim(money, Vector3.one, Vector3.one * 0.5f, 1);
        if (money.CompareTag("dollar1") || money.CompareTag("dollar2"))
            SoundManager.PlaySound("placeCoin");
        
        if (money.CompareTag("dollar5") || money.CompareTag("dollar10"))
            SoundManager.PlaySound("placeMoney");
        
        yield return new WaitForSeconds(1.1f);
        Destroy(money.gameObject);
    }
    
    private IEnumerator MainLoop()
    {
        ProductBag.position = new Vector3(1, 0.4f, 2.5f);
        ProductBag.localScale = Vector3.one;
        
        // Integer Random.Range excludes the maximum, so the price is 16 to 23; moneyGet keeps it
        // after MoneyCounter is used up.
        MoneyCounter = Random.Range(16, 24);
        int moneyGet = MoneyCounter;
        cost.Set(MoneyCounter);
        moneyCounterNumber.Set(PlayerPrefs.GetInt("coins"));
        MoneyOnTable = new List<GameObject>();
        MoneyOnTableDAD = new List<DragAndDrop>();
        // Greedy split into 10, 5, 2 and 1 pieces: 23 gives 10, 10, 2, 1 and 16 gives 10, 5, 1.
        while (MoneyCounter >= 10)
        {
            MoneyOnTable.Add(Instantiate(dollar10, MoneyHolder.transform));
            MoneyCounter -= 10;
        }
        while (MoneyCounter >= 5)
        {
            MoneyOnTable.Add(Instantiate(dollar5, MoneyHolder.transform));
            MoneyCounter -= 5;
        }
        while (MoneyCounter >= 2)
        {
            MoneyOnTable.Add(Instantiate(dollar2, MoneyHolder.transform));
            MoneyCounter -= 2;
        }
        while (MoneyCounter >= 1)
        {
            MoneyOnTable.Add(Instantiate(dollar1, MoneyHolder.transform));
            MoneyCounter -= 1;
        }

        foreach (var money in MoneyOnTable)
        {
            money.transform.position = new Vector3(Random.Range(0.3f, 0.9f), Random.Range(-0.2f, -0.6f),
                Random.Range(0, -0.6f));
            money.transform.localEulerAngles = Vector3.forward * Random.Range(0f, 180f);
            money.GetComponent<DragAndDrop>().Init();
            MoneyOnTableDAD.Add(money.GetComponent<DragAndDrop>());
        }

        Check.transform.localScale = Vector3.zero;
        Cashbox.transform.localScale = Vector3.zero;

        // Grows all pieces along sinCurve over about two seconds, since step advances by half the
        // frame time.
        for (float step = 0; step < 1f; step += Time.deltaTime * 0.5f)
        {
            yield return null;
            foreach (GameObject money in MoneyOnTable)
            {
                money.transform.localScale = Vector3.one * sinCurve.Evaluate(step);
            }
        }
        SoundManager.PlaySound("cashMachine");
        MoveControl.Instance.Move(Cashbox.transform, new Vector3(-0.7f, -.13f, 1), new Vector3(-0.7f, -.5f, 1));
        MoveControl.Instance.ScaleAnim(Cashbox.transform, Vector3.one*0.8f, Vector3.one, 1f);

        // Ends only when every piece has been dropped, as ThrowMoney removes each one a frame
        // after its drop.
        while (MoneyOnTable.Count > 0)
        {
            yield return null;
            
            if (Input.GetMouseButtonUp(0))
            {
                foreach (DragAndDrop dad in MoneyOnTableDAD)
                {
                    if (Input.GetMouseButtonUp(0) && dad.onDrag)
                    {
                        // A dragged coin over anything but its own slot plays the return sound;
                        // banknotes get their own sound below.
                        if (dad.transform.CompareTag("dollar1") &&
                            !dad.CheckObjectUnder().CompareTag("dollar1drop") ||
                            dad.transform.CompareTag("dollar2") &&
                            !dad.CheckObjectUnder().CompareTag("dollar2drop"))
                        {
                                SoundManager.PlaySound("returnCoin");
                        }
                    }
                    if (dad.onDrag)
                    {
                        if (dad.transform.CompareTag("dollar5") &&
                            !dad.CheckObjectUnder().CompareTag("dollar5drop") ||
                            dad.transform.CompareTag("dollar10") &&
                            !dad.CheckObjectUnder().CompareTag("dollar10drop"))
                        {
                            SoundManager.PlaySound("returnMoney");
                        }
                    }
                    
                    // A piece released over the slot whose tag is its own tag plus "drop" is sent
                    // into that slot.
                    if (dad.onDrag)
                    {
                        if ((dad.transform.CompareTag("dollar1") &&
                             dad.CheckObjectUnder().CompareTag("dollar1drop")) ||
                            (dad.transform.CompareTag("dollar2") &&
                             dad.CheckObjectUnder().CompareTag("dollar2drop")) ||
                            (dad.transform.CompareTag("dollar5") &&
                             dad.CheckObjectUnder().CompareTag("dollar5drop")) ||
                            (dad.transform.CompareTag("dollar10") &&
                             dad.CheckObjectUnder().CompareTag("dollar10drop")))
                        {
                            StartCoroutine(ThrowMoney(dad.transform, dad.CheckObjectUnder()));
                        }
                    }
                }
            }
        }

        yield return new WaitForSeconds(1.5f);
        SoundManager.PlaySound("cashMachine");
        MoveControl.Instance.Move(Cashbox.transform, new Vector3(-0.7f, -.5f, 1), new Vector3(-0.7f, -.13f, 1));
        MoveControl.Instance.ScaleAnim(Cashbox.transform, Vector3.one, Vector3.one*0.8f, 1f);
        yield return new WaitForSeconds(1f);
        SoundManager.PlaySound("bill", 2);
        MoveControl.Instance.ScaleAnim(Check.transform, Vector3.right, Vector3.one, 1f);
        // Credits the price to the saved total; a missing "coins" key reads as 0.
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins")+moneyGet);
        moneyCounterNumber.Set(PlayerPrefs.GetInt("coins"));
        StartCoroutine(CoinFly());
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(CoinFly());
        yield return new WaitForSeconds(0.5f);
        SoundManager.StopStream(2);
        StartCoroutine(CoinFly());
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2);
        
        // A positive customerPressed value is multiplied by four, so 1 becomes 4 and 2 becomes 8.
        if (PlayerPrefs.GetInt("customerPressed") > 0)
            PlayerPrefs.SetInt("customerPressed", PlayerPrefs.GetInt("customerPressed")*4);
        // Over about one second the bag slides along the bag_x and bag_y curves, moves back from z
        // 2.5 to 3.5 and shrinks to half size.
        for (float step = 0; step < 1; step += Time.deltaTime)
        {
            yield return null;
            ProductBag.position = new Vector3(1-bag_x.Evaluate(step), 0.4f + bag_y.Evaluate(step), 2.5f + step);
            ProductBag.localScale = Vector3.one * (1 - step * 0.5f);
        }
        ScenesManager.Manager.SwitchScene(1);
    }
}
