/*
 * Switches its own GameObject off once, when the component first starts running.
 */
using UnityEngine;

public class DisableIfNotDemo : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }
}
