/*
 * Detects taps on 2D colliders tagged "button" and plays a press reaction on them. Update raycasts
 * at the pointer on mouse down and on mouse up, and each Button's OnUp chooses which of the two
 * triggers it. A coroutine then fires the button's OnPress, scales it along BtnAnim and resets it.
 * The Button's BtnPressed flag blocks a second reaction while one is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    /// <summary>
    /// The constructor ignores its argument, so the attribute carries no data.
    /// </summary>
    public MonoPInvokeCallbackAttribute(System.Type type) {}
}

public class ButtonsManager : MonoBehaviour
{
    RaycastHit2D hit;

    [SerializeField] 
    private AnimationCurve BtnAnim;
    
    private IEnumerator BtnReaction(Transform btnTransform)
    {
        var btn = btnTransform.GetComponent<Button>();
        if (!btn.BtnPressed)
        {
            btn.OnBtnPress();
            btn.BtnPressed = true;
            if (btn.ShortPress)
            {
                // Doubling deltaTime makes a short press last about half a second; the long press
                // below takes about one second.
                for (float step = 0; step < 1; step += Time.deltaTime*2f)
                {
                    if (btnTransform != null)
                    {
                        btnTransform.localScale = Vector3.one * BtnAnim.Evaluate(step);
                    }
                    else
                    {
                        break;
                    }
                    yield return null;
                }
            }
            if (!btn.ShortPress)
            {
                for (float step = 0; step < 1; step += Time.deltaTime)
                {
                    if (btnTransform != null)
                    {
                        btnTransform.localScale = Vector3.one * BtnAnim.Evaluate(step);
                    }
                    else
                    {
                        break;
                    }
                    yield return null;
                }
            }
            // Skipped when the object was destroyed during the animation.
            if(btnTransform!=null) btnTransform.localScale = Vector3.one;
            if(btnTransform!=null) btn.BtnPressed = false;
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            // The zero direction makes the raycast a point test at the pointer's world position.
            if (hit.collider != null && hit.transform.tag == "button" && !hit.transform.GetComponent<Button>().OnUp)
            {
                StartCoroutine(BtnReaction(hit.transform));
            }
        } 
        if (Input.GetMouseButtonUp(0))
        {
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null && hit.transform.tag == "button" && hit.transform.GetComponent<Button>().OnUp)
            {
                StartCoroutine(BtnReaction(hit.transform));
            }
        } 
    }
}
