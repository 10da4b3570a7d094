/*
 * Runs the decoration step. Init builds the garment from the saved "clothType" and colour prefs,
 * and CreateDecor spawns an item that Update then keeps under the pointer. When the item is
 * released over the cloth, Update starts NeedleAction for "decorButton" items or RotateAction for
 * "decor" items. A release anywhere else sends the item to the bucket through DelayDestroy.
 * Pressing on an item that is already placed picks it up again. ActionInProgress, which only
 * NeedleAction sets, pauses all of Update's pointer handling, and displace tracks how deep each
 * placed item sits.
 */
using System.Collections;
using UnityEngine;

public class DecorationSceneController : MonoBehaviour, IInitiable
{
    [HideInInspector] public GameObject ClothObject;
    /// <summary>
    /// Indexed by the PlayerPrefs int "clothType" in Init, so that value must be a valid index into
    /// this array.
    /// </summary>
    public GameObject[] ClothObjects;
    [HideInInspector] public ClothSet ClothSetObject;
    public GameObject[] DecorPrefs;
    /// <summary>
    /// While this is non-null, Update makes the item follow the pointer. Every drop branch sets it
    /// back to null.
    /// </summary>
    public GameObject DecorInHand;
    public PanelsControl Panels;
    public DragAndDrop NeedleDAD;
    public GameObject NeedleGO;
    public GameObject NeedleAnimGO;
    public GameObject BlackScreen;
    public Animation NeedleAnim;
    public bool ActionInProgress;
    public Transform Bucket;
    public Transform ArrowTrigger;
    public Transform[] Hints;
    /// <summary>
    /// Depth offset shared by drops and pick-ups. Each drop on the cloth adds 0.02 and each pick-up
    /// subtracts 0.02. A drop pushes the item along z by 1 - displace, so with displace 0 the push
    /// is 1, and with displace 0.02 the next drop is pushed only 0.98.
    /// </summary>
    private float displace;
    /// <summary>
    /// Enlarges the item at screen centre under a dark overlay and waits for the needle to be
    /// dragged onto a "decorButton" object. It then plays the stitch animation, reveals the item's
    /// first child and returns the item to its start position and scale.
    /// </summary>
    private IEnumerator NeedleAction(Transform tr)
    {
        SoundManager.PlaySound("chooseDecor");
        SpriteRenderer sprt = BlackScreen.GetComponent<SpriteRenderer>();

        ActionInProgress = true;
        Vector3 startPos = tr.position;

        MoveControl.Instance.Move(tr, tr.position + Vector3.back, Vector3.zero + Vector3.back * 2);
        MoveControl.Instance.ScaleAnim(tr, Vector3.one, Vector3.one * 2, 1);

        NeedleGO.SetActive(true);
        NeedleAnimGO.SetActive(false);
        BlackScreen.SetActive(true);

        // The step grows by frame time, so the fade takes about one second and ends just short of
        // 0.7 alpha.
        for (float step = 0; step < 1; step += Time.deltaTime)
        {
            sprt.color = Color.Lerp(Color.clear, new Color(0, 0, 0, 0.7f), step);
            yield return null;
        }

        SoundManager.PlaySound("needleIn");
        MoveControl.Instance.Move(NeedleDAD.transform, Vector3.right * (ScreenEdge.Left - 0.3f) + Vector3.back, Vector3.right * (ScreenEdge.Left + 0.5f) + Vector3.back * 2);

        yield return new WaitForSeconds(1);

        NeedleDAD.Init();

        // This loop has no timeout. The coroutine waits here until the needle is dragged over a
        // "decorButton" object or Init stops all coroutines.
        while (true)
        {
            yield return null;
            if (NeedleDAD.onDrag && NeedleDAD.CheckObjectUnder().CompareTag("decorButton"))
            {
                break;
            }
        }

        NeedleGO.SetActive(false);
        NeedleAnimGO.SetActive(true);
        NeedleAnim.Play();
        SoundManager.PlaySound("needleWork");

        for (float step = 0; step < 1; step += Time.deltaTime)
        {
            yield return null;
            sprt.color = Color.Lerp(new Color(0, 0, 0, 0.7f), Color.clear, step);
        }

        // The loop ends just before step reaches 1, so the overlay is snapped fully clear here.
        sprt.color = Color.clear;
        // Child 0 marks a stitched button. Update hides it again when the button is picked back
        // up.
        tr.GetChild(0).gameObject.SetActive(true);

        yield return new WaitForSeconds(1);

        MoveControl.Instance.Move(tr, tr.position, startPos);
        MoveControl.Instance.ScaleAnim(tr, Vector3.one * 2, Vector3.one, 1);

        yield return new WaitForSeconds(1);

        NeedleGO.SetActive(true);
        NeedleAnimGO.SetActive(false);
        BlackScreen.SetActive(false);
        ActionInProgress = false;
        // The needle is parked at the same off-screen spot that the slide-in at the start of the
        // sequence begins from.
        NeedleDAD.transform.position = Vector3.right * (ScreenEdge.Left - 0.3f);
    }
    /// <summary>
    /// Shows an arrow handle on the item. A press on a "scroll" collider starts a drag, and a press
    /// anywhere else ends the coroutine. While dragging, the handle turns toward the pointer and
    /// resizes, the item copies its rotation and scale, and releasing the button ends the drag.
    /// </summary>
    private IEnumerator RotateAction(Transform tr)
    {
        SoundManager.PlaySound("chooseDecor");
        bool scrolling = false;
        Vector3 startMousePos = Vector3.zero;
        Vector3 currMousePos = Vector3.zero;
        ArrowTrigger.gameObject.SetActive(true);
        ArrowTrigger.position = tr.position + Vector3.back;
        ArrowTrigger.localScale = Vector3.one;

        while (true)
        {
            yield return null;
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.transform != null && hit.transform.CompareTag("scroll"))
                {
                    scrolling = true;
                    SoundManager.PlaySound("rotate");
                    // The offset is stored relative to the handle, so its length is the grab
                    // distance that the scale formula subtracts.
                    startMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - ArrowTrigger.position;
                }
                else
                {
                    break;
                }
            }
            if (scrolling)
            {
                currMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                float angle = Mathf.Atan2(currMousePos.y - ArrowTrigger.position.y, currMousePos.x - ArrowTrigger.position.x) * Mathf.Rad2Deg;
                ArrowTrigger.eulerAngles = angle * Vector3.forward;

                // Scale is 8 times the change in pointer distance from the handle, plus 1. For
                // example, a grab at 0.1 moved to 0.2 gives 1.8. Moved to 0.3, it gives 2.6, which
                // the next check caps at 2.
                ArrowTrigger.localScale = Vector3.one * (((Vector2)(currMousePos - ArrowTrigger.position)).magnitude * 8 - ((Vector2)startMousePos).magnitude * 8 + 1);
                if (ArrowTrigger.localScale.x > 2)
                {
                    ArrowTrigger.localScale = Vector3.one * 2;
                }

                tr.eulerAngles = ArrowTrigger.eulerAngles;
                tr.localScale = ArrowTrigger.localScale;

                if (Input.GetMouseButtonUp(0))
                {
                    break;
                }
            }
        }
        ArrowTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets state for a fresh visit. It replaces the garment, applies the saved colour, hides the
    /// handle and hints, and stops any running sequence.
    /// </summary>
    public void Init()
    {
        displace = 0;
        NeedleGO.SetActive(false);
        NeedleAnimGO.SetActive(false);
        BlackScreen.SetActive(false);
        ActionInProgress = false;

        Panels.ShowFrameHolder(0);

        if (ClothObject != null) Destroy(ClothObject);
        // The garment is parented to this object, and later decor is parented to the garment, so
        // the Destroy call above also removes all placed decor.
        ClothObject = Instantiate(ClothObjects[PlayerPrefs.GetInt("clothType")], this.transform);
        ClothObject.transform.position += Vector3.forward;
        ClothSetObject = ClothObject.GetComponent<ClothSet>();
        // PlayerPrefs.GetFloat returns 0 for missing keys, so if no colour has been saved the
        // garment turns black.
        ClothSetObject.MainCloth.GetComponent<SpriteRenderer>().color = new Color(PlayerPrefs.GetFloat("colorR"), PlayerPrefs.GetFloat("colorG"), PlayerPrefs.GetFloat("colorB"));
        ClothSetObject.ClearAdditional();

        ArrowTrigger.gameObject.SetActive(false);
        foreach (Transform tr in Hints)
        {
            tr.gameObject.SetActive(false);
        }

        StopAllCoroutines();
    }
    public void Screenshot()
    {
        // Time.time gives seconds since start, so each capture gets its own file name unless two
        // are taken in the same frame.
        ScreenCapture.CaptureScreenshot("Photo " + Time.time + ".png");
    }

    /// <summary>
    /// numb indexes DecorPrefs. The new item grows from zero scale under the pointer and becomes
    /// DecorInHand, so Update starts dragging it next frame.
    /// </summary>
    public void CreateDecor(int numb)
    {
        SoundManager.PlaySound("takeItem");

        Panels.HideTabs();
        DecorInHand = Instantiate(DecorPrefs[numb], Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 10, Quaternion.identity);
        MoveControl.Instance.ScaleAnim(DecorInHand.transform, Vector3.zero, Vector3.one, 4);
        DecorInHand.transform.SetParent(ClothObject.transform);
    }
    /// <summary>
    /// Flies the item to a point half a unit above the bucket, plays a sound, drops it in while it
    /// shrinks to 0.2 scale, then destroys it. For a distance of 5, the Move argument is 2/5 = 0.4
    /// and the first wait is 5/2.5 - 0.5 = 1.5 s.
    /// </summary>
    private IEnumerator DelayDestroy(GameObject go)
    {
        MoveControl.Instance.Move(go.transform, go.transform.position + Vector3.back, Bucket.position + Vector3.up * 0.5f + Vector3.back, 2 / Vector3.Distance(go.transform.position, Bucket.position + Vector3.up * 0.5f));
        yield return new WaitForSeconds(Vector3.Distance(go.transform.position, Bucket.position + Vector3.up * 0.5f) / 2.5f - 0.5f);
        SoundManager.PlaySound("wrongTool");
        yield return new WaitForSeconds(0.5f);
        MoveControl.Instance.Move(go.transform, go.transform.position, Bucket.position);
        MoveControl.Instance.ScaleAnim(go.transform, go.transform.localScale, Vector3.one * 0.2f, 1);
        yield return new WaitForSeconds(1);
        Destroy(go);
    }

    private void Update()
    {
        if (!ActionInProgress)
        {
            if (DecorInHand != null)
            {
                // The item is held 0.2 above the pointer, and the drop raycast uses this position
                // rather than the pointer itself.
                DecorInHand.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.up * 0.2f + Vector3.forward * 9;

                if (Input.GetMouseButtonUp(0))
                {
                    RaycastHit2D hit = Physics2D.Raycast(DecorInHand.transform.position, Vector2.zero);

                    // A drop that misses the garment and any trigger sends the decor to the bucket.
                    // DecorInHand is cleared, so the tag checks below are skipped.
                    if (hit.transform == null || !hit.transform.CompareTag("cloth") && !hit.transform.CompareTag("trigger"))
                    {
                        StartCoroutine(DelayDestroy(DecorInHand));
                        DecorInHand = null;
                    }

                    if (hit.transform != null && hit.transform.CompareTag("cloth"))
                    {
                        // The collider was disabled on pick-up. It is re-enabled here so the
                        // pick-up raycast can hit the item again.
                        DecorInHand.GetComponent<Collider2D>().enabled = true;
                        DecorInHand.transform.position += Vector3.forward * (1 - displace);
                        if (DecorInHand.transform.CompareTag("decorButton"))
                        {
                            StartCoroutine(NeedleAction(DecorInHand.transform));
                        }
                        if (DecorInHand.transform.CompareTag("decor"))
                        {
                            StartCoroutine(RotateAction(DecorInHand.transform));
                        }
                        DecorInHand = null;
                        displace += 0.02f;
                    }
                    if (hit.transform != null && hit.transform.CompareTag("trigger"))
                    {
                        DecorInHand.transform.position += Vector3.forward;
                        StartCoroutine(DelayDestroy(DecorInHand));
                        DecorInHand = null;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    if (hit.transform != null)
                    {
                        if (hit.transform.CompareTag("decor") || hit.transform.CompareTag("decorButton"))
                        {
                            if (hit.transform.CompareTag("decorButton")) hit.transform.GetChild(0).gameObject.SetActive(false);

                            DecorInHand = hit.transform.gameObject;
                            // This undoes the 0.02 added when the item was dropped.
                            displace -= 0.02f;
                            // With its collider off, the item cannot block the drop raycast, which
                            // then hits whatever lies underneath.
                            DecorInHand.GetComponent<Collider2D>().enabled = false;
                        }
                    }
                }
            }
        }
    }
}
