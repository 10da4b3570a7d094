/*
 * Runs an ironing step: Init rebuilds the cloth chosen earlier, reading its type and RGB tint from
 * PlayerPrefs, and restarts MainLoop. MainLoop slides Panel in, enables the iron drag, then checks
 * once per frame. While the iron is dragged the steam shows, and any "trigger" sprite under it
 * fades as long as the pointer keeps moving. Three fully faded triggers end the loop, after which
 * the iron is sent back, the panel slides out and the next scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IroningSceneController : MonoBehaviour, IInitiable
{
    public Transform Panel;

    public DragAndDrop IronDAD;

    public GameObject ClothObject;
    public GameObject[] ClothObjects;
    public ClothSet ClothSetObject;

    public GameObject AnimatedSteam;

    /// <summary>
    /// Number of triggers faded out; MainLoop ends at 3.
    /// </summary>
    private int ActionsMade;


    /// <summary>
    /// Pointer movement between frames in screen pixels, used to fade only while the iron is
    /// moving.
    /// </summary>
    private Vector3 lastPos;
    private Vector3 delta;

    public void Init()
    {
        if (ClothObject != null) Destroy(ClothObject);
        ClothObject = Instantiate(ClothObjects[PlayerPrefs.GetInt("clothType")], transform);
        ClothSetObject = ClothObject.GetComponent<ClothSet>();
        ClothSetObject.MainCloth.GetComponent<SpriteRenderer>().color = new Color(PlayerPrefs.GetFloat("colorR"), PlayerPrefs.GetFloat("colorG"), PlayerPrefs.GetFloat("colorB"));

        // Stops an earlier MainLoop so repeated Init calls never run two loops.
        StopAllCoroutines();
        this.StartCoroutine(MainLoop());
    }

    IEnumerator MainLoop()
    {
        this.AnimatedSteam.SetActive(false);

        ActionsMade = 0;

        SoundManager.PlaySound("sidePanelIn");
        MoveControl.Instance.Move(Panel, Vector3.right * (ScreenEdge.Right + 0.3f), Vector3.right * (ScreenEdge.Right - 0.3f), 2.0f);
        yield return new WaitForSeconds(1.0f);

        IronDAD.Init();

        while (ActionsMade < 3)
        {
            // Yielding first makes each pass one frame.
            yield return null;
            Transform tempTr = this.IronDAD.CheckObjectUnder();
            delta = Input.mousePosition - lastPos;
            lastPos = Input.mousePosition;

            

            if (IronDAD.onDrag)
            {
                SoundManager.PlaySound("iron");
                this.AnimatedSteam.SetActive(true);

            }
            else
            {
                SoundManager.StopStream(0);
                this.AnimatedSteam.SetActive(false);
            }

            // tempTr is only read when onDrag is true; with nothing under the iron it is the iron
            // itself.
            if (IronDAD.onDrag && delta.magnitude > 1f && tempTr.CompareTag("trigger"))
            {
                SpriteRenderer tempSprt = tempTr.GetComponent<SpriteRenderer>();
                // Lerp with Time.deltaTime scales alpha by (1 - deltaTime) each moving frame; from
                // alpha 1 at 60 fps it drops below 0.35 after about 63 frames, roughly one second
                // of ironing.
                tempSprt.color = Color.Lerp(tempSprt.color, Color.clear, Time.deltaTime);
                if (tempSprt.color.a < 0.35f)
                {
                    // Snaps the trigger fully clear and turns off its collider before counting it.
                    tempSprt.color = Color.clear;
                    tempTr.GetComponent<Collider2D>().enabled = false;
                    ActionsMade++;
                }
            }
        }     
        
        // Stops the iron stream and steam, which may still be running from the last frame.
        SoundManager.StopStream(0);
        this.AnimatedSteam.SetActive(false);
        this.IronDAD.ThrowAway(this.IronDAD.DefaultPos);      

        yield return new WaitForSeconds(1f);
        SoundManager.PlaySound("sidePanelOut");
        MoveControl.Instance.Move(Panel, Vector3.right * (ScreenEdge.Right - 0.3f), Vector3.right * (ScreenEdge.Right + 0.3f), 2.0f);
        yield return new WaitForSeconds(1.5f);
        ScenesManager.Manager.NextScene();

    }


}
