/*
 * Keeps this object alive across scene loads, then destroys it Time seconds after Awake.
 */
using UnityEngine;

public class PersistentDestroyAfter : MonoBehaviour
{
    public float Time = 1;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Invoke("DestroyThis", Time);
    }

    void DestroyThis()
    {
        Destroy(gameObject);
    }
}
