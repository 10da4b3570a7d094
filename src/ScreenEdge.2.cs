using UnityEngine;


public enum ScreenSide
{ Left, Right }

/// <summary>
/// World x of the screen edges, read from ScreenRatio.Instance on every access.
/// </summary>
public class ScreenEdge
{
    public static float Right
    {
        get
        {
            return ScreenRatio.Instance.ScreenRight;
        }
    }
    public static float Left
    {
        get
        {
            return ScreenRatio.Instance.ScreenLeft;
        }
    }
}
