/*
 * Runs the chalk-and-scissors cutting step: the player drags chalk through a chain of pulsing
 * points, then drags scissors through a chain for each cutting scheme in turn. Init first builds a
 * template through SelectTemplate, which fills CuttingSchemes, DrawPoints and DrawLines and caches
 * their renderers, and then starts the MainLooop coroutine. While the active tool is dragged,
 * MainLooop calls DrawLoop every frame; DrawLoop advances currPoint when a raycast under the
 * pointer hits the next point, and returns true once the last point is reached. MoveNextScheme
 * swaps the arrays to the next scheme, and when none are left the panel slides out and the next
 * scene is requested.
 */
using System.Collections;
using UnityEngine;

public class CuttingSceneController : MonoBehaviour , IInitiable
{
    /// <summary>
    /// Schemes cut one after another in the scissors pass; replaced by the instantiated template's
    /// schemes in SelectTemplate.
    /// </summary>
    public Scheme[] CuttingSchemes;
    /// <summary>
    /// Points for the current pass, in the order they must be touched; SelectTemplate and
    /// MoveNextScheme reassign this array, so the inspector value is only the starting one.
    /// </summary>
    public Transform[] DrawPoints;
    /// <summary>
    /// Line i sits between point i and point i+1; DrawLoop turns line currPoint-1 green when point
    /// currPoint is reached.
    /// </summary>
    public Transform[] DrawLines;
    public DragAndDrop Chalk, Scissors;
    public Transform Panel;

    /// <summary>
    /// These run parallel to DrawPoints and DrawLines and are rebuilt by CashSpriteRenderers
    /// whenever those arrays change, so their indexes stay in step.
    /// </summary>
    private SpriteRenderer[] DrawPointsSprite;
    private SpriteRenderer[] DrawLinesSprite;

    public Animation ScissorsAnim;
    public GameObject scissorsOpened;
    public GameObject scissorsClosed;

    /// <summary>
    /// currPoint is the next point to reach; currCutShemeNumber indexes CuttingSchemes during the
    /// scissors pass.
    /// </summary>
    int currPoint, currCutShemeNumber;

    RaycastHit2D hit;
    public GameObject Template;
    public GameObject[] Templates;

    /// <summary>
    /// Toggled at each stage of MainLooop; Blocker2's local position also serves as the spot where
    /// the chalk is parked.
    /// </summary>
    public GameObject Blocker1, Blocker2, Blocker3;

    

    public Sprite[] iconSprites;
    public SpriteRenderer clothIcon;

    IEnumerator WrongToolAnim(Transform tool)
    {
        SoundManager.PlaySound("error");
        // One second of pulsing: the scale follows 1 + 0.2·sin(2πi), so it swells to 1.2 at i=0.25
        // and shrinks to 0.8 at i=0.75, and it is reset to exactly 1 afterwards.
        for(float i = 0; i<1; i += Time.deltaTime)
        {
            tool.localScale = Vector3.one * (1 + Mathf.Sin(i*3.14f*2) * 0.2f);
            yield return null;
        }
        tool.localScale = Vector3.one;
    }

    /// <summary>
    /// Make animation for tools
    /// </summary>
    public void WrongTool(Transform tr)
    {
        StartCoroutine(WrongToolAnim(tr));
    }
    

    bool DrawLoop()
    {
        // A zero-direction raycast only probes the spot under the pointer, shifted 0.1 up and 0.2
        // left of the cursor.
        hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition) +  Vector3.up * 0.1f + Vector3.left * 0.2f, Vector3.zero);

        if (Scissors.onDrag) SoundManager.PlaySound("scissors");

        // Pulses the target point between scale 0.5 and 1.5 until it is touched.
        DrawPoints[currPoint].localScale = Vector3.one * (1 + 0.5f*Mathf.Sin(Time.time*4));

        // Only the next point in order counts; touching a later point does nothing.
        if (hit.collider != null && hit.transform == DrawPoints[currPoint])
        {
            DrawPoints[currPoint].localScale = Vector3.one;
            DrawPointsSprite[currPoint].color = Color.green;
            if (Chalk.onDrag)
                SoundManager.PlaySound("chalk");
            if (currPoint > 0)
                DrawLinesSprite[currPoint - 1].color = Color.green;

            DrawPoints[currPoint].localScale = Vector3.one;
            currPoint++;
            // After the last point, currPoint wraps to 0 so the next pass starts fresh, and
            // returning true tells MainLooop the chain is complete.
            if (currPoint == DrawPoints.Length)
            {
                currPoint = 0;
                SoundManager.StopStream(0);
                return true;
            }
        }
        return false;
    }
    IEnumerator MainLooop()
    {
        scissorsOpened.SetActive(false);
        scissorsClosed.SetActive(true);
        Blocker1.SetActive(false);
        Blocker2.SetActive(false);
        Blocker3.SetActive(true);

        // Slides the panel from 0.3 beyond the right screen edge to 0.2 inside it at double speed
        // (about half a second), then waits 1.1 s before the tools are set up.
        MoveControl.Instance.Move(Panel, Vector3.right * (ScreenEdge.Right+0.3f), Vector3.right * (ScreenEdge.Right-0.2f),2);
        SoundManager.PlaySound("sidePanelIn");
        yield return new WaitForSeconds(1.1f);
        Chalk.transform.localPosition = new Vector3(Blocker2.transform.localPosition.x, Blocker2.transform.localPosition.y, Chalk.transform.localPosition.z);
        Chalk.Init();
        Scissors.Init();
        // Nothing proceeds until the chalk is picked up.
        while (!Chalk.onDrag)
        {
            yield return null;
        }
        Panel.GetComponent<PanelsControl>().HideTabs();
        Blocker1.SetActive(true);
        
        currPoint = 0;
        currCutShemeNumber = 0;
        SoundManager.PlaySound("points");
        // Chalk pass: while the chalk is released, each frame stops the chalk sound and resets the
        // pulsing point; while it is held, DrawLoop runs until it returns true.
        while (true)
        {
            yield return null;
            if (!Chalk.onDrag){
                SoundManager.StopStream(0);
                DrawPoints[currPoint].localScale = Vector3.one;
            } 
            if (Chalk.onDrag)
            {
               
                if (!DrawLoop())
                {
                    yield return null;
                    

                }
                else
                {
                    break;
                }
            }


        }

        yield return new WaitForSeconds(1.15f);


        Chalk.transform.position = Chalk.DefaultPos;// chalk must be set on original position

        // Switches from the template's own points to the first scheme's points, since
        // currCutShemeNumber is 0 here.
        MoveNextScheme();

        Chalk.transform.localPosition = new Vector3(Blocker2.transform.localPosition.x, Blocker2.transform.localPosition.y, Chalk.transform.localPosition.z);


        Blocker3.SetActive(false);
        Blocker2.SetActive(true);
        // Scissors pass: each completed chain hides that scheme's CutTextile and moves on to the
        // next scheme, and the loop exits after the last one.
        while (true)
        {
            yield return null;
            if (!Scissors.onDrag) {
                ScissorsAnim.Stop();
                DrawPoints[currPoint].localScale = Vector3.one;
            } 
            if (Scissors.onDrag)
            {
                if(!DrawLoop()){
                    // Starts the snip animation and sound only when they are not already playing,
                    // so they are not restarted every frame.
                    if (Scissors.onDrag && !ScissorsAnim.isPlaying)
                    {
                        ScissorsAnim.Play();
                        SoundManager.PlaySound("scissors");
                    }
                }
                else
                {

                    CuttingSchemes[currCutShemeNumber].CutTextile.SetActive(false);
                    currCutShemeNumber++;
                    if (currCutShemeNumber < CuttingSchemes.Length)
                    {
                        MoveNextScheme();
                    }
                    else break;
                }
               
            }


        }
        ScissorsAnim.Stop();
        scissorsOpened.SetActive(false);
        scissorsClosed.SetActive(true);
        Chalk.transform.localPosition = new Vector3(Blocker2.transform.localPosition.x, Blocker2.transform.localPosition.y, Chalk.transform.localPosition.z);

        for(int i = 0; i < DrawPoints.Length; i++)
        {
            DrawPoints[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < DrawLines.Length; i++)
        {
            DrawLines[i].gameObject.SetActive(false);
        }
        // Sends the scissors back to the DefaultPos captured by their Init; clearing onDrag stops
        // DragAndDrop from pinning them to the pointer.
        MoveControl.Instance.Move(Scissors.transform, Scissors.transform.position, Scissors.DefaultPos);
        Scissors.onDrag = false;

        yield return new WaitForSeconds(1f);

        MoveControl.Instance.Move(Panel, Vector3.right * (ScreenEdge.Right-0.2f), Vector3.right * (ScreenEdge.Right+0.3f),2);
        SoundManager.PlaySound("sidePanelOut");
        yield return new WaitForSeconds(1f);

        ScenesManager.Manager.NextScene();

    }
    /// <summary>
    /// Hides the previous pass's points and lines, then points the arrays at scheme
    /// currCutShemeNumber, which the caller must already have set within range.
    /// </summary>
    void MoveNextScheme()
    {
        for(int i = 0; i<DrawPoints.Length; i++)
        {
            DrawPoints[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < DrawLines.Length; i++)
        {
            DrawLines[i].gameObject.SetActive(false);
        }

        DrawPoints = CuttingSchemes[currCutShemeNumber].DrawPoints;
        DrawLines = CuttingSchemes[currCutShemeNumber].DrawLines;

        CashSpriteRenderers();

    }
    /// <summary>
    /// Allocates new renderer arrays sized to the current DrawPoints and DrawLines, reactivates
    /// every object and resets its colour to white, so nothing stays green from an earlier pass.
    /// </summary>
    void CashSpriteRenderers()
    {
        DrawPointsSprite = new SpriteRenderer[DrawPoints.Length];
        DrawLinesSprite = new SpriteRenderer[DrawLines.Length];
        for (int i = 0; i < DrawPoints.Length; i++)
        {
            DrawPoints[i].gameObject.SetActive(true);
            DrawPointsSprite[i] = DrawPoints[i].GetComponent<SpriteRenderer>();
            DrawPointsSprite[i].color = Color.white;
        }
        for (int i = 0; i < DrawLines.Length; i++)
        {
            DrawLines[i].gameObject.SetActive(true);
            DrawLinesSprite[i] = DrawLines[i].GetComponent<SpriteRenderer>();
            DrawLinesSprite[i].color = Color.white;
        }
    }

    /// <summary>
    /// numb indexes both iconSprites and Templates, and it is stored under clothType in
    /// PlayerPrefs.
    /// </summary>
    public void SelectTemplate(int numb)
    {
        SoundManager.PlaySound("chooseCloth");
        PlayerPrefs.SetInt("clothType", numb);
        clothIcon.sprite = iconSprites[numb];
        // Destroys any previous template so that only one is parented under this object.
        if(Template!=null)
            Destroy(Template);
        Template =  Instantiate(Templates[numb], transform);

        CuttingTemplate templateComponent = Template.GetComponent<CuttingTemplate>();

        CuttingSchemes = templateComponent.CuttingSchemes;

        // Tints every SpriteRenderer under this object, not only the template, with the colour
        // stored in colorR, colorG and colorB; a missing key reads as 0.
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer i_sprite in sprites)
        {
            i_sprite.color = new Color(PlayerPrefs.GetFloat("colorR"), PlayerPrefs.GetFloat("colorG"), PlayerPrefs.GetFloat("colorB"));
        }
        // Points and lines for the chalk pass come from the template itself.
        DrawPoints = templateComponent.DrawPoints;
        DrawLines = templateComponent.DrawLines;

        CashSpriteRenderers();
    }

    public void Init()
    {
        // Every Init starts from template 0.
        SelectTemplate(0);
        StartCoroutine(MainLooop());
    }

}
