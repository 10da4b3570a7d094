/*
 * Holds one scissors pass's ordered points, lines and textile to hide.
 */
using UnityEngine;

public class Scheme : MonoBehaviour
{

    public Transform[] DrawPoints;
    public Transform[] DrawLines;
    
    public GameObject CutTextile;
}
