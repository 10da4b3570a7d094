/*
 * Runs the fabric pick, measure and cut sequence as the MainLoop coroutine, which Init restarts.
 * Update handles a swatch released onto "dropPlace": it recolours the table, saves the colour to
 * PlayerPrefs and sets start, which MainLoop waits on. MainLoop then brings in the side panel,
 * waits for the meter to be dragged and dropped, and lets the player slide the meter strip to
 * choose a cut line. Next it waits for the scissors to reach the trigger, lets the player drag the
 * scissors strip up to cut, and finally moves to the next scene. BlockSelection turns on once the
 * meter is grabbed, and after that swatch drops and ShowShop do nothing.
 */
using System.Collections;
using UnityEngine;

public class DraperySceneController : MonoBehaviour, IInitiable
{
    /// <summary>
    /// A swatch index above 6 also shows Decol[i - 7] when that swatch is dropped.
    /// </summary>
    public DragAndDrop[] textile;
    public SpriteRenderer TextileOnTable;
    public GameObject MeterMask;
    public Transform SidePanel;
    public DragAndDrop Meter;
    public DragAndDrop Scissors;
    public GameObject MeterLine;
    public Transform MeterScroll;
    public GameObject[] ScissorsLine;
    public Transform ScissorsScroll;
    public Transform ScissorsTrigger;
    public GameObject[] Locks;
    /// <summary>
    /// Parallel to Locks. It must be at least as long as Locks, because both loops index it by the
    /// Locks index.
    /// </summary>
    public Goods[] LockGoods;
    public GameObject[] Decol;
    public GameObject Blocker;
    public Shop ShopGO;

    private bool start;
    /// <summary>
    /// Reset to false at the start of MainLoop and set true once the meter is first dragged.
    /// </summary>
    private bool BlockSelection;
    private bool OnDrag;
    /// <summary>
    /// Holds the clamped pointer x while measuring and the clamped pointer y while cutting.
    /// </summary>
    private float scroll_pos;

    public GameObject ShopHolder;
    /// <summary>
    /// Pulses the tool's scale through one sine period over about a second. At step 0.25 the scale
    /// is 1.2, at 0.75 it is 0.8, and it ends close to 1.
    /// </summary>
    private IEnumerator WrongTool(Transform tool)
    {
        SoundManager.PlaySound("error");
        for (float step = 0; step < 1; step += Time.deltaTime)
        {
            tool.localScale = Vector3.one * (1 + Mathf.Sin(step * 3.14f * 2) * 0.2f);
            yield return null;
        }
    }
    /// <summary>
    /// This overload always targets the meter.
    /// </summary>
    public void WrongTool()
    {
        StartCoroutine(WrongTool(Meter.transform));
    }

    private IEnumerator MainLoop()
    {
        Blocker.SetActive(true);
        ScissorsTrigger.gameObject.SetActive(false);
        BlockSelection = false;
        ShopHolder.SetActive(true);

        SidePanel.position = Vector3.right * 4;
        Meter.onDrag = false;
        Scissors.onDrag = false;
        ScissorsScroll.position = new Vector3(ScissorsScroll.position.x, -0.65f, ScissorsScroll.position.z);
        TextileOnTable.color = new Color(1, 1, 1, 1);
        ScissorsLine[0].gameObject.SetActive(false);
        ScissorsLine[1].gameObject.SetActive(false);
        ScissorsLine[2].gameObject.SetActive(false);
        ScissorsLine[0].GetComponent<SpriteRenderer>().color = Color.red;
        ScissorsLine[1].GetComponent<SpriteRenderer>().color = Color.green;
        ScissorsLine[2].GetComponent<SpriteRenderer>().color = Color.yellow;
        ScissorsScroll.gameObject.SetActive(false);
        Scissors.gameObject.SetActive(true);
        Meter.gameObject.SetActive(true);
        MeterLine.SetActive(false);
        MeterScroll.GetComponent<Collider2D>().enabled = true;

        yield return null;

        foreach (DragAndDrop TS in textile)
        {
            TS.Init();
        }

        start = false;
        while (!start)
        {
            yield return null;
        }

        MoveControl.Instance.Move(SidePanel, Vector3.right * (ScreenEdge.Right + 0.3f), Vector3.right * (ScreenEdge.Right - 0.3f), 2);

        yield return new WaitForSeconds(0.5f);

        SoundManager.PlaySound("sidePanelIn");

        yield return new WaitForSeconds(0.5f);

        Meter.Init();
        Scissors.Init();
        while (!Meter.onDrag)
        {
            yield return null;
        }
        BlockSelection = true;
        while (!Meter.onDrop)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1);
        Meter.gameObject.SetActive(false);
        // The strip starts at -0.95, the left end of the measuring clamp.
        MeterScroll.position = new Vector3(-0.95f, MeterScroll.position.y, MeterScroll.position.z);
        Meter.transform.position = Meter.DefaultPos;
        MeterLine.SetActive(true);
        SoundManager.PlaySound("placeItem");
        while (true)
        {
            yield return null;
            scroll_pos = Mathf.Clamp(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, -0.95f, 0.4f);
            if (Input.GetMouseButtonDown(0))
            {
                // This sound plays on any press, not only a press on the meter strip.
                SoundManager.PlaySound("meterIn");
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && hit.transform.CompareTag("meter"))
                {
                    OnDrag = true;
                }
            }
            if (OnDrag)
            {
                MeterScroll.position = new Vector3(scroll_pos, MeterScroll.position.y, MeterScroll.position.z);
                if (scroll_pos > -0.6f)
                {
                    ScissorsLine[0].gameObject.SetActive(true);
                }
                else
                {
                    ScissorsLine[0].gameObject.SetActive(false);
                }
                if (scroll_pos > -0.3f)
                {
                    ScissorsLine[1].gameObject.SetActive(true);
                }
                else
                {
                    ScissorsLine[1].gameObject.SetActive(false);
                }
                if (scroll_pos > 0)
                {
                    ScissorsLine[2].gameObject.SetActive(true);
                }
                else
                {
                    ScissorsLine[2].gameObject.SetActive(false);
                }
            }
            if (OnDrag && Input.GetMouseButtonUp(0))
            {
                OnDrag = false;
                if (scroll_pos > -0.3f) break;
            }
        }
        ScissorsTrigger.gameObject.SetActive(true);

        MeterScroll.GetComponent<Collider2D>().enabled = false;
        if (ScissorsLine[2].activeSelf)
        {
            ScissorsLine[0].gameObject.SetActive(false);
            ScissorsLine[1].gameObject.SetActive(false);
            ScissorsTrigger.position = new Vector3(0, -0.75f, 0);
            ScissorsScroll.position = new Vector3(0, -0.65f, -1);
        }
        else
        {
            ScissorsLine[0].gameObject.SetActive(false);
            ScissorsTrigger.position = new Vector3(-0.3f, -0.75f, 0);
            ScissorsScroll.position = new Vector3(-0.3f, -0.65f, -1);
        }

        yield return null;
        Blocker.SetActive(false);

        while (true)
        {
            // CheckObjectUnder is called only while the scissors are being dragged.
            if (Scissors.onDrag && Scissors.CheckObjectUnder().CompareTag("trigger"))
            {
                break;
            }
            yield return null;
        }

        Scissors.onDrag = false;
        Scissors.gameObject.SetActive(false);
        ScissorsScroll.gameObject.SetActive(true);
        MoveControl.Instance.Move(ScissorsScroll, Scissors.transform.position, ScissorsScroll.position, 4);

        Scissors.transform.position = Scissors.DefaultPos;
        yield return new WaitForSeconds(0.25f);

        SoundManager.PlaySound("placeItem");
        // The drag starts already active, so the strip follows the pointer without a fresh press.
        OnDrag = true;
        while (true)
        {
            yield return null;
            // For example, releasing at -0.18 ends the cut. Releasing at -0.4 stops the drag and
            // needs a new press on a "meter" collider.
            scroll_pos = Mathf.Clamp(Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -0.65f, -0.15f);
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && hit.transform.CompareTag("meter"))
                {
                    OnDrag = true;
                }
            }
            if (OnDrag && Input.GetMouseButtonUp(0))
            {
                OnDrag = false;
                if (scroll_pos > -0.2f) break;
            }
            if (OnDrag)
            {
                SoundManager.PlaySound("scissors");
                // The strip eases toward the pointer, closing about 8 × deltaTime of the gap each
                // frame, roughly 13% at 60 fps.
                ScissorsScroll.position = Vector3.Lerp(ScissorsScroll.position, new Vector3(ScissorsScroll.position.x, scroll_pos, ScissorsScroll.position.z), Time.deltaTime * 8);
            }
        }

        Scissors.onDrag = false;
        Meter.onDrag = false;
        ScissorsLine[0].GetComponent<SpriteRenderer>().color = Color.black;
        ScissorsLine[1].GetComponent<SpriteRenderer>().color = Color.black;
        ScissorsLine[2].GetComponent<SpriteRenderer>().color = Color.black;

        Scissors.gameObject.SetActive(true);
        ScissorsScroll.gameObject.SetActive(false);
        MoveControl.Instance.Move(Scissors.transform, ScissorsScroll.transform.position, Scissors.DefaultPos);

        yield return new WaitForSeconds(1.2f);

        MoveControl.Instance.Move(SidePanel, Vector3.right * (ScreenEdge.Right - 0.3f), Vector3.right * (ScreenEdge.Right + 0.3f), 2);
        // The strip is parked at x 4, and the Move below slides it 4 units left to x 0.
        ScissorsScroll.position = Vector3.right * 4;

        SoundManager.PlaySound("sidePanelOut");

        yield return new WaitForSeconds(1);

        MoveControl.Instance.Move(ScissorsScroll, ScissorsScroll.position, ScissorsScroll.position + Vector3.left * 4);
        MoveControl.Instance.Move(MeterScroll, MeterScroll.position, new Vector3(-0.95f, MeterScroll.position.y, MeterScroll.position.z));

        SoundManager.PlaySound("meterOut");

        yield return new WaitForSeconds(1);

        ScenesManager.Manager.NextScene();

        ShopHolder.SetActive(false);
    }

    /// <summary>
    /// Does nothing once BlockSelection is set. Otherwise it opens shop tab 0 and shifts the tab by
    /// delta.
    /// </summary>
    public void ShowShop(float delta)
    {
        if (!BlockSelection)
        {
            ShopGO.ShowShop(0);
            ShopGO.DeltaTab(delta);
        }
    }

    /// <summary>
    /// Parks the shop holder 5 units down, hides all decor overlays and removes the locks of
    /// enabled goods. It then restarts MainLoop by name, which matches the string form of
    /// StopCoroutine.
    /// </summary>
    public void Init()
    {
        ShopHolder.transform.position = Vector3.down * 5;

        foreach (GameObject go in Decol)
        {
            go.SetActive(false);
        }

        for (int i = 0; i < Locks.Length; i++)
        {
            if (LockGoods[i].Enabled)
            {
                Locks[i].SetActive(false);
            }
        }
        StopCoroutine("MainLoop");
        StartCoroutine("MainLoop");
    }

    void Update()
    {
        if (Shop.ShopShowed)
        {
            MeterMask.SetActive(false);
        }
        // Locks are refreshed on every release, so a good enabled elsewhere loses its lock after
        // the next click.
        if (Input.GetMouseButtonUp(0))
        {
            for (int i = 0; i < Locks.Length; i++)
            {
                if (LockGoods[i].Enabled)
                {
                    Locks[i].SetActive(false);
                }
            }

            if (!BlockSelection)
            {
                for (int i = 0; i < textile.Length; i++)
                {
                    // Only a swatch still flagged as dragging on the release frame and resting
                    // over "dropPlace" counts.
                    if (textile[i].onDrag && textile[i].CheckObjectUnder().CompareTag("dropPlace"))
                    {
                        TextileOnTable.color = textile[i].transform.GetComponent<SpriteRenderer>().color;
                        SoundManager.PlaySound("clothRecolor");
                        // These keys are the ones the decoration scene reads to tint the garment.
                        PlayerPrefs.SetFloat("colorR", TextileOnTable.color.r);
                        PlayerPrefs.SetFloat("colorG", TextileOnTable.color.g);
                        PlayerPrefs.SetFloat("colorB", TextileOnTable.color.b);
                        start = true;
                        foreach (GameObject go in Decol)
                        {
                            go.SetActive(false);
                        }
                        // For example, swatch 9 shows Decol[2], while swatches 0 to 6 show no
                        // overlay.
                        if (i > 6)
                        {
                            Decol[i - 7].SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
