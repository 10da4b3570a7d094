/*
 * Holds a main cloth and extra textiles; ClearAdditional deactivates every extra textile.
 */
using UnityEngine;

public class ClothSet : MonoBehaviour
{
    public GameObject MainCloth;
    public GameObject[] AdditionalTextiles;

    public void ClearAdditional()
    {
        foreach (var textile in AdditionalTextiles)
        {
            textile.SetActive(false);
        }
    }
}
