/*
 * Shows each blocker object only while the goods entry at the same index is not enabled; Init just
 * runs Refresh.
 */
using UnityEngine;

public class Blocker : MonoBehaviour, IInitiable
{
    
    public Goods[] BlockedGoods;
    public GameObject[] Blockers;
    
    public void Refresh()
    {
        // Indexes Blockers in parallel, so it needs at least as many entries.
        for (int i = 0; i < BlockedGoods.Length; i++)
        {
            if (BlockedGoods[i].Enabled)
            {
                Blockers[i].SetActive(false);
            }
            else
            {
                Blockers[i].SetActive(true);
            }
        }
    }
    
    public void Init()
    {
        Refresh();   
    }
}
