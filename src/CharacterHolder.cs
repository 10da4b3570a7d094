/*
 * Replaces the held character with an animal prefab chosen by saved indices: customerPressed 1 or
 * 2 picks "customer1" or "customer2", and 0 picks by FirstCustomer. Any other value creates
 * nothing, leaving no character after the old one is destroyed.
 */
using UnityEngine;

public class CharacterHolder : MonoBehaviour, IInitiable
{
    public GameObject character;
    public GameObject[] AnimalPrefabs;

    public bool FirstCustomer = true;
    
    public void Init()
    {
        if (character != null)
        {
            Destroy(character);
        }

        if (PlayerPrefs.GetInt("customerPressed") == 2)
        {
            character = Instantiate(AnimalPrefabs[PlayerPrefs.GetInt("customer2")], transform);
        }
        if (PlayerPrefs.GetInt("customerPressed") == 1)
        {
            character = Instantiate(AnimalPrefabs[PlayerPrefs.GetInt("customer1")], transform);
        }

        if (PlayerPrefs.GetInt("customerPressed") == 0)
        {
            if (FirstCustomer)
                character = Instantiate(AnimalPrefabs[PlayerPrefs.GetInt("customer1")], transform);
            else
                character = Instantiate(AnimalPrefabs[PlayerPrefs.GetInt("customer2")], transform);
        }
    }
}
