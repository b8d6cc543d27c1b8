/*
 * Each time it is enabled, turns on the entry at the index returned by GetRndIndex and turns off
 * every other entry.
 */
using UnityEngine;

public class RandomEnabler : MonoBehaviour
{
    public GameObject[] Objects;

    public void OnEnable()
    {
        // A null array switches this component off.
        if (Objects == null)
        {
            enabled = false;
            return;
        }

        var selection = Objects.GetRndIndex();
        for (int n = 0; n < Objects.Length; ++n)
        {
            Objects[n].SetActive(selection == n);
        }
    }
}
