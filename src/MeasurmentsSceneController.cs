/*
 * Runs a scripted measuring sequence as one coroutine. MainLoop zooms the background, then polls
 * CheckSwipe every frame until the player drags the meter's slider to its far end. Each completed
 * drag brings a hint mark, a background shift and a voice clip. There are three horizontal rounds
 * and then one vertical round, after which ScenesManager is asked for the next scene. CheckSwipe
 * keeps OnDrag between frames, so a drag spans several calls from the waiting loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeasurmentsSceneController : MonoBehaviour, IInitiable
{
    public Transform ScaleableBack;
    public GameObject Meter;
    public Transform MeterScroll;
    public GameObject HintMark;
    public CharacterHolder character;
    /// <summary>
    /// Set when a press hits a collider tagged "meter" and cleared on release. It persists across
    /// CheckSwipe calls while the drag lasts.
    /// </summary>
    bool OnDrag;
    IEnumerator MainLoop()
    {
        Meter.SetActive(false);
        Meter.transform.position = Vector3.zero;
        Meter.transform.eulerAngles = Vector3.zero;

        MoveControl.Instance.Move(ScaleableBack, Vector3.up * 0.3F + Vector3.forward, Vector3.down * 0.3F + Vector3.forward);
        MoveControl.Instance.ScaleAnim(ScaleableBack, Vector3.one, Vector3.one * 2, 1);

        yield return new WaitForSeconds(1);

        // Parks the slider at -0.65, the minimum of the horizontal swipe range, so the first drag
        // starts at the left end.
        MeterScroll.position = new Vector3(-.65F, MeterScroll.position.y, MeterScroll.position.z);

        Meter.SetActive(true);

        while (!CheckSwipe(-.65f, .35f, true))
        {
            yield return null;
        }
        

        yield return new WaitForSeconds(1);
        Meter.SetActive(false);
        HintMark.SetActive(true);
        MoveControl.Instance.Move(ScaleableBack, ScaleableBack.position, ScaleableBack.position + Vector3.up * 0.3F);
        yield return new WaitForSeconds(0.5f);
        // Random.Range with int bounds excludes the upper bound, so the clip name ends in 0 to 3,
        // e.g. "man2". Any tag other than "man" uses the woman clips.
        if (character.character.transform.CompareTag("man")) SoundManager.PlaySound("man" + Random.Range(0, 4).ToString());
        else SoundManager.PlaySound("woman" + Random.Range(0, 4).ToString());
        yield return new WaitForSeconds(0.5f);
        
        Meter.SetActive(true);

        while (!CheckSwipe(-.65f, .35f, true))
        {
            yield return null;
        }


        yield return new WaitForSeconds(1);
        Meter.SetActive(false);
        HintMark.SetActive(true);
        MoveControl.Instance.Move(ScaleableBack, ScaleableBack.position, ScaleableBack.position + Vector3.up * 0.3F);
        yield return new WaitForSeconds(0.5f);
        if (character.character.transform.CompareTag("man")) SoundManager.PlaySound("man" + Random.Range(0, 4).ToString());
        else SoundManager.PlaySound("woman" + Random.Range(0, 4).ToString());
        yield return new WaitForSeconds(0.5f);
        
        Meter.SetActive(true);

        while (!CheckSwipe(-.65f, .35f, true))
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);
        Meter.SetActive(false);
        HintMark.SetActive(true);
        // The third round moves the background back down by 0.3, where the two earlier rounds
        // moved it up.
        MoveControl.Instance.Move(ScaleableBack, ScaleableBack.position, ScaleableBack.position + Vector3.down * 0.3F);
        yield return new WaitForSeconds(0.5f);
        if (character.character.transform.CompareTag("man")) SoundManager.PlaySound("man" + Random.Range(0, 4).ToString());
        else SoundManager.PlaySound("woman" + Random.Range(0, 4).ToString());
        yield return new WaitForSeconds(0.5f);

        // Rotating the meter -90 degrees about z sets up the vertical round, which tracks world y
        // between -0.55 and 0.35.
        Meter.transform.position = new Vector3(-.1f, -0.3F, 0);
        Meter.transform.eulerAngles = Vector3.forward * -90;

        Meter.SetActive(true);
        while (!CheckSwipe(-.55f, .35f, false))
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);
        Meter.SetActive(false);
        HintMark.SetActive(true);
        MoveControl.Instance.ScaleAnim(ScaleableBack, Vector3.one * 2, Vector3.one, 1);

        yield return new WaitForSeconds(0.5f);
        if (character.character.transform.CompareTag("man")) SoundManager.PlaySound("man" + Random.Range(0, 4).ToString());
        else SoundManager.PlaySound("woman" + Random.Range(0, 4).ToString());
        yield return new WaitForSeconds(1.5f);

        ScenesManager.Manager.NextScene();
    }

    /// <summary>
    /// Returns true only on the release frame of a drag that started on the meter and ended near
    /// the far end. Horizontal drags must end with pos above max - 0.1 (0.25 for max 0.35).
    /// Vertical drags must end below min + 0.1 (-0.45 for min -0.55). Any other release just ends
    /// the drag.
    /// </summary>
    public bool CheckSwipe(float min, float max, bool horizontal)
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null && hit.transform.CompareTag("meter"))
            { 
                OnDrag = true;
            }
            // Plays on every mouse press, whether or not the meter was hit.
            SoundManager.PlaySound("meterIn");
        }

        float pos = 0;
        if (horizontal)pos = Mathf.Clamp(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, min, max);
        else pos = Mathf.Clamp(Camera.main.ScreenToWorldPoint(Input.mousePosition).y, min, max);

        if (OnDrag)
        {
            if (horizontal)MeterScroll.position = new Vector3(pos, MeterScroll.position.y, MeterScroll.position.z);
            else MeterScroll.position = new Vector3(MeterScroll.position.x, pos, MeterScroll.position.z);
        }

        if (OnDrag && horizontal && Input.GetMouseButtonUp(0))
        {
            if (pos > max - 0.1f)
            {
                OnDrag = false;
                SoundManager.PlaySound("meterOut");
                // The slider animates back to min, ready for the next horizontal round.
                MoveControl.Instance.Move(MeterScroll, MeterScroll.position, new Vector3(min, MeterScroll.position.y, MeterScroll.position.z));
                HintMark.SetActive(false);
                return true;
            }
            else OnDrag = false;
        }

        if (OnDrag && !horizontal && Input.GetMouseButtonUp(0))
        {
            if (pos < min +0.1f)
            {
                OnDrag = false;
                HintMark.SetActive(false);
                SoundManager.PlaySound("meterOut");
                // The slider animates back to max, the start point for the downward drag.
                MoveControl.Instance.Move(MeterScroll, MeterScroll.position, new Vector3(MeterScroll.position.x, max, MeterScroll.position.z));
                return true;
            }
            else OnDrag = false;
        }

        return false;
    }
    public void Init()
    {
        // Stopping running coroutines first keeps a repeated Init from running two sequences at
        // once.
        StopAllCoroutines();
        StartCoroutine(MainLoop());
    }
}
