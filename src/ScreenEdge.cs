/*
 * Caches the world x of the camera's left and right screen edges at Awake for static use.
 */
using UnityEngine;

public enum ScreenSide
{ Left, Right }

public class ScreenEdge : MonoBehaviour{

    public static float Left;
    public static float Right;

    void Awake()
    {
        Left  = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
        Right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
    }
}
