/*
 * Shows a number from 0 to 999 by activating one digit object per place, with leading zeros
 * hidden.
 */
using UnityEngine;

public class SpriteNumber : MonoBehaviour
{
    public GameObject[] First;
    public GameObject[] Second;
    public GameObject[] Third;
    public int Value;

    public void Set(int number)
    {
        // Negative values and values of 1000 or more are shown as 999.
        if (number < 1000 && number >= 0)
        {
            Clear();
            Value = number;
            // Example: 305 gives first 5, second (5-5)/10 = 0 and third (305-0-5)/100 = 3; the
            // zero in second is still shown because third is non-zero.
            int first = number % 10;
            int second = ((number % 100) - first) / 10;
            int third = ((number % 1000) - second - first) / 100;
            First[first].SetActive(true);
            if ((second != 0) || (third != 0))
                Second[second].SetActive(true);
            if (third != 0)
                Third[third].SetActive(true);
        }
        else
        {
            Set(999);
        }
    }

    public void Clear()
    {
        foreach (GameObject g in First)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in Second)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in Third)
        {
            g.SetActive(false);
        }
    }
}
