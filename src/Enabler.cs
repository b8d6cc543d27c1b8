/*
 * Activates every non-null GameObject in the assigned array when this component wakes, skipping
 * empty slots.
 */
using UnityEngine;

public class Enabler : MonoBehaviour
{
    public GameObject[] GameObjects;

    void Awake()
    {
        for (int n = 0; n < GameObjects.Length; n++)
        {
            if (GameObjects[n] == null)
                continue;

            GameObjects[n].SetActive(true);
        }
    }
}
