/*
 * Runs a dressing step where the player picks a base cloth, tints it, and drags decorations onto
 * it with the mouse. Init resets the counters, spawns cloth 0 and shows the first panel.
 * ReplaceObject0 swaps both the spawned cloth and the sprite shown on ObjectsToReplace[0];
 * ReplaceObject1 to ReplaceObject5 spawn a decoration that Update then keeps under the pointer. On
 * release a point raycast decides the outcome: over a "cloth" collider the decoration stays on the
 * cloth, otherwise DelayDestroy flies it into Bucket and destroys it. NextStage steps through
 * three panels and then leaves the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeaddressSceneController : MonoBehaviour, IInitiable{

    //---ref
    [HideInInspector] public GameObject ClothObject;
    public GameObject[] ClothObjects;
    public GameObject[] DecorPrefs;
    /// <summary>
    /// Non-null while a decoration follows the pointer; Update picks its branch on this.
    /// </summary>
    public GameObject DecorInHand;

    //---draw
    private float displace = 0;
    public SpriteRenderer[] ObjectsToReplace;
    public Sprite[] ReplaceSprite;
    /// <summary>
    /// Index of the panel shown by Panels; NextStage leaves the scene once it reaches 3.
    /// </summary>
    private int currentState = 0;
    public PanelsControl Panels;
    public Color[] Colors;
    public SpriteMask Mask;

    public GameObject[] TextureDecol;
    public Transform Bucket;

    /// <summary>
    /// Tints ObjectsToReplace[0] with Colors[colorNumb], then hides every TextureDecol entry and
    /// shows one again only for 9, 10 or 11 (entries 0, 1, 2); any other number leaves them all
    /// hidden.
    /// </summary>
    public void SetColor(int colorNumb)
    {
        SoundManager.PlaySound("clothRecolor");

        ObjectsToReplace[0].color = Colors[colorNumb];

        foreach(GameObject go in TextureDecol)
        {
            go.SetActive(false);
        }
        if (colorNumb == 9)
        {
            TextureDecol[0].SetActive(true);
        }
        if (colorNumb == 10)
        {
            TextureDecol[1].SetActive(true);
        }
        if (colorNumb == 11)
        {
            TextureDecol[2].SetActive(true);
        }

    }

    /// <summary>
    /// Clears the sprite 0.25 s after ClearSprt starts it.
    /// </summary>
    IEnumerator clearSpriteTimer(int numb)
    {
        yield return new WaitForSeconds(0.25f);
        this.ObjectsToReplace[numb].sprite = null;
    }

    public void ClearSprt(int numb)
    {
        this.StartCoroutine(clearSpriteTimer(numb));
    }
    //first is cloth
    public void ReplaceObject0(int sprt)
    {
        this.SetCloth(sprt);
        SoundManager.PlaySound("chooseCloth");
        ObjectsToReplace[0].sprite = ReplaceSprite[sprt];
        if(Mask != null)
        {
            Mask.sprite = ReplaceSprite[sprt];
        }
    }

    /// <summary>
    /// ReplaceObject1 to ReplaceObject5 all do the same thing, and sprt indexes DecorPrefs
    /// directly, whichever slot is called.
    /// </summary>
    public void ReplaceObject1(int sprt)
    {
        this.Panels.HideTabs();
        this.CreateDecor(sprt);
    }

    public void ReplaceObject2(int sprt)
    {
        this.Panels.HideTabs();
        this.CreateDecor(sprt);
    }

    public void ReplaceObject3(int sprt)
    {
        this.Panels.HideTabs();
        this.CreateDecor(sprt);
    }
    public void ReplaceObject4(int sprt)
    {
        this.Panels.HideTabs();
        this.CreateDecor(sprt);
    }
    public void ReplaceObject5(int sprt)
    {
        this.Panels.HideTabs();
        this.CreateDecor(sprt);
    }
    private void SetCloth(int numb)
    {
        SoundManager.PlaySound("chooseCloth");
        // Destroying the old cloth also takes any decorations parented to it.
        if (ClothObject != null) Destroy(ClothObject);

        ClothObject = Instantiate(ClothObjects[numb], transform);
        ClothObject.transform.position += Vector3.forward * 1.5f;
    }

    /// <summary>
    /// Spawns DecorPrefs[numb] at the pointer, 10 units forward in z, scales it up from zero, and
    /// puts it in hand under ClothObject, so a cloth must already exist (Init makes one).
    /// </summary>
    public void CreateDecor(int numb)
    {
        SoundManager.PlaySound("takeItem");
        DecorInHand = Instantiate(DecorPrefs[numb], Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 10, Quaternion.identity);

        MoveControl.Instance.ScaleAnim(DecorInHand.transform, Vector3.zero, Vector3.one, 4f);

        DecorInHand.transform.SetParent(this.ClothObject.transform);
    }
    /// <summary>
    /// Sends a rejected decoration to a point 0.5 above Bucket. It waits distance / 2.5 - 0.5 s
    /// (for a distance of 5, that is 1.5 s), plays a sound, waits 0.5 s, then drops and shrinks it
    /// to 0.2 scale and destroys it 1 s later.
    /// </summary>
    IEnumerator DelayDestroy(GameObject go)
    {
        MoveControl.Instance.Move(go.transform, go.transform.position + Vector3.back, Bucket.position + Vector3.up * 0.5f + Vector3.back, 2f/Vector3.Distance(go.transform.position, Bucket.position + Vector3.up * 0.5f));
        yield return new WaitForSeconds(Vector3.Distance(go.transform.position, Bucket.position + Vector3.up * 0.5f)/2.5f - 0.5f);
        SoundManager.PlaySound("wrongTool");
        yield return new WaitForSeconds(0.5f);
        MoveControl.Instance.Move(go.transform, go.transform.position, Bucket.position);

        MoveControl.Instance.ScaleAnim(go.transform, go.transform.localScale, Vector3.one*0.2f, 1f);

        yield return new WaitForSeconds(1f);
        Destroy(go);
    }

    /// <summary>
    /// For example, 0 to 1 shows panel 1, 1 to 2 shows panel 2, and 2 to 3 hides all panels and
    /// switches scene.
    /// </summary>
    public void NextStage()
    {
        currentState += 1;
        if (currentState < 3)
        {
            Panels.ShowFrameHolder(currentState);
        }
        else
        {
            this.Panels.HideAll();
            ScenesManager.Manager.SwitchScene(8);
        }
    }

    public void Init()
    {
        displace = 0;
        currentState = 0;
        this.SetCloth(0);
        this.Panels.ShowFrameHolder(0);

        foreach (GameObject go in TextureDecol)
        {
            go.SetActive(false);
        }
        // Colors needs at least 14 entries for this reset tint.
        ObjectsToReplace[0].color = Colors[13];

    }


    private void Update()
    {
        if(DecorInHand != null)
        {
            // Keeps the held decoration 0.2 above the pointer and 9 units forward in z.
            DecorInHand.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.up * 0.2f + Vector3.forward * 9;
            if (Input.GetMouseButtonUp(0))
            {
                // A zero direction makes this a point test at the decoration's position.
                RaycastHit2D hit = Physics2D.Raycast(DecorInHand.transform.position, Vector2.zero);
                // This test and the one below are exact opposites on hit, so only one runs per
                // release.
                if (hit.transform == null || !hit.transform.CompareTag("cloth"))
                {
                    this.StartCoroutine(DelayDestroy(DecorInHand));
                    DecorInHand = null;
                }


                if (hit.transform != null && hit.transform.CompareTag("cloth"))
                {
                    // Turns the collider back on so Update can pick the decoration up again with a
                    // click.
                    DecorInHand.GetComponent<Collider2D>().enabled = true;
                    DecorInHand.transform.position += Vector3.forward * (1 - displace);
                    DecorInHand = null;
                    displace += 0.02f;
                    SoundManager.PlaySound("chooseDecor");
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                // With nothing in hand, a click on a "decor" or "decorButton" object picks it up
                // again.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.transform != null)
                {
                    if(hit.transform.CompareTag("decor") || hit.transform.CompareTag("decorButton"))
                    {
                        if (hit.transform.CompareTag("decorButton"))
                        {
                            // A "decorButton" hides its first child when taken.
                            hit.transform.GetChild(0).gameObject.SetActive(false);
                        }
                        DecorInHand = hit.transform.gameObject;
                        // Undoes the 0.02 a drop added, and the collider is switched off so the
                        // drop raycast at release hits what lies under the decoration.
                        displace -= 0.02f;
                        DecorInHand.GetComponent<Collider2D>().enabled = false;
                    }
                }
            }
        }
    }
}
