/*
 * Runs a sewing mini game as one MainLoop coroutine that polls fields set by the button handlers.
 * The player picks a thread color, drags the thread until ThreadDAD reports onDrop, then keeps the
 * machine running with alternating buttons while Progress fills the bar. When TimeToStop runs out,
 * a knot needs three taps before sewing resumes. While Shop.ShopShowed is true, progress pauses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThreadScene : MonoBehaviour, IInitiable
{
    public Transform Thread;
    public DragAndDrop ThreadDAD;
    public Transform Needle;

    public SpriteRenderer BlackScreenSprite;

    public GameObject UzelHolder;
    public Transform UzelObject;

    public Transform TextileHolder;
    public Transform LeftBtn;
    public Transform RightBtn;
    public Animation MashineAnim;
    /// <summary>
    /// Seconds of sewing left before a knot appears; each button press resets it to 2.
    /// </summary>
    public float TimeToStop;
    /// <summary>
    /// Runs from 0 to 10 at 0.66 per running second, about 15.2 s in total.
    /// </summary>
    public float Progress;

    public int TapLeft = 3;

    public Transform ProgressBar;
    public Transform ProgressBarMask;

    /// <summary>
    /// Set by BtnThreadPressed and BtnReaction, waited on and cleared by MainLoop: first for the
    /// color choice, then for the first machine press.
    /// </summary>
    bool StartPlay;

    public Color[] ThreadsColor;

    public SpriteRenderer ThreadSprite1;
    public SpriteRenderer ThreadSprite2;
    public SpriteRenderer ThreadSprite3;

    public Transform Panel;

    public SpriteRenderer[] Textile;

    public void Init()
    {
        for (int a = 0; a < Textile.Length; a++)
        {
            if (a > 0)
            {
                // Textile beyond the first is lightened by adding half gray: a saved (0.2, 0.4,
                // 0.6) becomes (0.45, 0.65, 0.85); missing keys read 0, giving black and dark
                // gray.
                Textile[a].color = new Color(PlayerPrefs.GetFloat("colorR"), PlayerPrefs.GetFloat("colorG"), PlayerPrefs.GetFloat("colorB")) + Color.gray / 2;
            }
            else
            {
                Textile[a].color = new Color(PlayerPrefs.GetFloat("colorR"), PlayerPrefs.GetFloat("colorG"), PlayerPrefs.GetFloat("colorB"));
            }
        }
        

        // Stopping earlier loops and moves lets Init restart the scene cleanly.
        StopAllCoroutines();
        MoveControl.Instance.StopAll();
        StartCoroutine(MainLoop());
    }

    public void BtnThreadPressed(int color)
    {
        // The index must be within ThreadsColor; setting StartPlay releases MainLoop's first wait.
        ThreadSprite1.color = ThreadsColor[color];
        ThreadSprite2.color = ThreadsColor[color];
        ThreadSprite3.color = ThreadsColor[color];
        StartPlay = true;

        SoundManager.PlaySound("chooseCloth");
    }

    public void btnUzelPressed()
    {
        SoundManager.PlaySound("uzel");
        TapLeft--;
        // MainLoop sets scale 2.0 with three taps left; taps then give 1.6, 1.2 and 0.8.
        UzelObject.localScale = Vector3.one * (0.8f + TapLeft * 0.4f);
    }

    IEnumerator BtnReaction()
    {        
        SoundManager.PlaySound("needleMachineBtn");
        yield return new WaitForSeconds(0.5f);
        // Toggling both buttons swaps which one is shown, so presses must alternate sides.
        LeftBtn.gameObject.SetActive(!LeftBtn.gameObject.activeSelf);
        RightBtn.gameObject.SetActive(!RightBtn.gameObject.activeSelf);
        StartPlay = true;
    }

    public void btnPressed()
    {
        // Started by name so MainLoop can stop it by name; TimeToStop resets right away, before
        // the 0.5 s reaction.
        StartCoroutine("BtnReaction");        
        TimeToStop = 2f;
    }

    IEnumerator MainLoop()
    {
        StartPlay = false;        


        ProgressBar.position = new Vector3(ScreenEdge.Right - 0.5f, 1.3f , 0.5f);
        // The mask at -0.75 shows an empty bar, and at 0 a full one.
        ProgressBarMask.localPosition = Vector3.left * 0.75f ;

        TextileHolder.position = Vector3.zero;
        LeftBtn.gameObject.SetActive(false);
        RightBtn.gameObject.SetActive(false);

        Thread.gameObject.SetActive(true);
        Needle.gameObject.SetActive(true);
        UzelHolder.SetActive(false);

        BlackScreenSprite.color = new Color(0, 0, 0, 0.5f);

        Needle.position = Vector3.up * 2f;
        Thread.position = Vector3.left * 2.5f;


        SoundManager.PlaySound("sidePanelIn");
        MoveControl.Instance.Move(Panel, Vector3.up * 1.5f, Vector3.zero);

        yield return new WaitForSeconds(1f);

        while (StartPlay == false)
            yield return null;

        yield return new WaitForSeconds(0.5f);
        SoundManager.PlaySound("sidePanelOut");
        MoveControl.Instance.Move(Panel, Vector3.zero, Vector3.up * 1.5f);


        yield return new WaitForSeconds(1f);
        StartPlay = false;

        MoveControl.Instance.Move(Needle, Vector3.up * 2f, Vector3.zero);
        SoundManager.PlaySound("needleIn");
        yield return new WaitForSeconds(1f);

        SoundManager.PlaySound("threadIn");
        MoveControl.Instance.Move(Thread, Vector3.left * 2.5f, Vector3.left);

        yield return new WaitForSeconds(1f);

        ThreadDAD.Init();
        while (ThreadDAD.onDrop == false)
            yield return null;

        SoundManager.PlaySound("threadToNeedle");
        yield return new WaitForSeconds(1f);

        MoveControl.Instance.Move(Thread, Vector3.zero, Vector3.up * 2f);
        MoveControl.Instance.Move(Needle, Vector3.zero, Vector3.up * 2f);

        yield return new WaitForSeconds(1f);

        Thread.gameObject.SetActive(false);
        Needle.gameObject.SetActive(false);

        float step = 0.5f;

        // The overlay fades from alpha 0.5 to 0 over about half a second, since step falls by
        // frame time.
        while (step > 0)
        {
            BlackScreenSprite.color = new Color(0, 0, 0, step);
            yield return null;
            step -= Time.deltaTime;
        }
        BlackScreenSprite.color = new Color(0, 0, 0, 0);

        MoveControl.Instance.Move(ProgressBar, new Vector3(ScreenEdge.Right - 0.5f, 1.3f, 0.5f), new Vector3(ScreenEdge.Right - 0.5f, 0.7f, 0.5f));
        yield return new WaitForSeconds(1f);

        LeftBtn.gameObject.SetActive(true);

        while (StartPlay == false)
            yield return null;

        SoundManager.PlaySound("needleMachine", 2);
        MashineAnim.Play();
        TimeToStop = 2f;
        Progress = 0f;
        while (Progress < 10f)
        {
            // While no knot shows, an open shop stops the machine and any pending BtnReaction;
            // otherwise sound and animation restart each frame.
            if (UzelHolder.activeSelf == false)
            {
                if (Shop.ShopShowed == true)
                {
                    SoundManager.StopStream(2);
                    MashineAnim.Stop();
                    StopCoroutine("BtnReaction");
                }
                else
                {
                    if (UzelHolder.activeSelf == false)
                    {
                        SoundManager.PlaySound("needleMachine", 2);
                        MashineAnim.Play();
                    }
                }
            }

            if (Shop.ShopShowed == false)
            {
                if (TimeToStop > 0f)
                {
                    // At Progress 5 the textile sits at y 0.25 and the mask at x -0.375.
                    TextileHolder.position = Vector3.Lerp(Vector3.zero, Vector3.up * 0.5f, Progress / 10f);
                    ProgressBarMask.localPosition = Vector3.Lerp(Vector3.left * 0.75f, Vector3.zero, Progress / 10f);


                    TimeToStop -= Time.deltaTime;
                    // Without presses, a knot comes every 2 s, after about 1.32 progress, so
                    // roughly eight knots fill the bar.
                    Progress += Time.deltaTime * 0.66f;
                }
                else
                {
                    SoundManager.StopStream(2);
                    MashineAnim.Stop();
                    LeftBtn.gameObject.SetActive(false);
                    RightBtn.gameObject.SetActive(false);


                    UzelHolder.SetActive(true);
                    // Stopping a pending BtnReaction keeps it from toggling the buttons during the
                    // knot.
                    StopCoroutine("BtnReaction");
                    SoundManager.PlaySound("uzelIn");
                    TapLeft = 3;
                    UzelObject.localScale = Vector3.one * 2f;
                    while (TapLeft > 0)
                        yield return null;

                    UzelHolder.SetActive(false);
                    LeftBtn.gameObject.SetActive(false);
                    // After a knot only RightBtn shows, and the next BtnReaction swaps it back
                    // with LeftBtn.
                    RightBtn.gameObject.SetActive(true);
                    SoundManager.PlaySound("needleMachine", 2);
                    TimeToStop = 2f;
                    MashineAnim.Play();
                }
            }
            yield return null;
        }

        SoundManager.StopStream(2);
        MashineAnim.Stop();
        SoundManager.PlaySound("threadToNeedle");
        StopCoroutine("BtnReaction");
        LeftBtn.gameObject.SetActive(false);
        RightBtn.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);

        ScenesManager.Manager.NextScene();
    }
}
