/*
 * Slides side tabs and frame holders in from the right and back out through MoveControl. A
 * transform counts as shown while its x is left of ScreenEdge.Right. Hiding pushes shown
 * transforms further right, and showing slides one in from just beyond the edge. ShowTab checks
 * OnMove, which Delay holds true for half a second after a tab slides in, to decide between
 * animated and instant moves.
 */
using UnityEngine;
using System.Collections;

public class PanelsControl : MonoBehaviour
{
    public Transform[] FrameHolders;
    public Transform[] FrameTabs;
    bool OnMove;
    public void HideTabs()
    {
        foreach (Transform tr in FrameTabs)
        {
            if (tr.position.x < ScreenEdge.Right)
            {
                MoveControl.Instance.Move(tr, tr.position, tr.position + Vector3.right * 2, 2);
            }
        }
    }
    public void HideAll()
    {
        SoundManager.PlaySound("sidePanelOut");
        foreach (Transform tr in FrameTabs)
        {
            if (tr.position.x < ScreenEdge.Right)
            {
                MoveControl.Instance.Move(tr, tr.position, tr.position + Vector3.right * 2, 2);
            }
        }
        foreach (Transform tr in FrameHolders)
        {
            if (tr.position.x < ScreenEdge.Right)
            {
                MoveControl.Instance.Move(tr, tr.position, tr.position + Vector3.right * 2, 2);
            }
        }
    }
    IEnumerator Delay()
    {
        OnMove = true;
        yield return new WaitForSeconds(0.5F);
        OnMove = false;
    }

    /// <summary>
    /// While OnMove is set, every visible tab jumps 2 units right at once, the requested one
    /// included, and nothing slides in. A second call within 0.5 s therefore leaves all tabs
    /// hidden. Otherwise the other visible tabs slide out, and the requested tab slides in only if
    /// its x is past the edge.
    /// </summary>
    public void ShowTab(int numb)
    {
        SoundManager.PlaySound("sidePanelIn");
        if (!OnMove)
        {
            foreach (Transform tr in FrameTabs)
            {
                if (tr != FrameTabs[numb])
                {
                    if (tr.position.x < ScreenEdge.Right)
                    {
                        MoveControl.Instance.Move(tr, tr.position, tr.position + Vector3.right * 2, 2);
                    }
                }
            }
        }
        else
        {
            foreach (Transform tr in FrameTabs)
            {
                if (tr.position.x < ScreenEdge.Right)
                {
                    tr.position = tr.position + Vector3.right * 2;
                }
            }
        }
        if (!OnMove)
        {
            if (FrameTabs[numb].position.x > ScreenEdge.Right)
            {
                MoveControl.Instance.Move(FrameTabs[numb], new Vector3(ScreenEdge.Right + 0.6F, FrameTabs[numb].position.y, FrameTabs[numb].position.z), new Vector3(ScreenEdge.Right - 0.6F, FrameTabs[numb].position.y, FrameTabs[numb].position.z), 2);
                StartCoroutine(Delay());
            }
        }
    }
    /// <summary>
    /// Other shown holders slide right by only 1 unit. The requested holder always slides from
    /// ScreenEdge.Right + 0.6 to ScreenEdge.Right - 0.2, even if it was already visible.
    /// </summary>
    public void ShowFrameHolder(int numb)
    {
        SoundManager.PlaySound("sidePanelIn");
        for (int i = 0; i < FrameHolders.Length; i++)
        {
            if (i != numb)
            {
                if (FrameHolders[i].position.x < ScreenEdge.Right)
                {
                    MoveControl.Instance.Move(FrameHolders[i], FrameHolders[i].position, FrameHolders[i].position + Vector3.right * 1, 2);
                }
            }
        }
        MoveControl.Instance.Move(FrameHolders[numb], new Vector3(ScreenEdge.Right+0.6F, FrameHolders[numb].position.y, FrameHolders[numb].position.z), new Vector3(ScreenEdge.Right - 0.2F, FrameHolders[numb].position.y, FrameHolders[numb].position.z), 2);
    }
}
