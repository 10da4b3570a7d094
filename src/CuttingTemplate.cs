/*
 * Holds the inspector-set points, lines, schemes and textile of one cloth template.
 */
using UnityEngine;

public class CuttingTemplate : MonoBehaviour {

    public Scheme[] CuttingSchemes;
    public Transform[] DrawPoints;
    public Transform[] DrawLines;
    public Transform Textile;

}
