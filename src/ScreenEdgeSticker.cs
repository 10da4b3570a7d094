/*
 * At Start, places this object delta world units inside the chosen screen edge, using the x values
 * ScreenEdge cached in Awake.
 */
using UnityEngine;

public class ScreenEdgeSticker : MonoBehaviour
{

    public ScreenSide Side;
    public float delta;

    void Start()
    {
        if (Side == ScreenSide.Left)
            transform.position = new Vector3(ScreenEdge.Left + delta, transform.position.y, transform.position.z);
        else
            transform.position = new Vector3(ScreenEdge.Right - delta, transform.position.y, transform.position.z);
    }
}
