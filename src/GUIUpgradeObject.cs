/*
 * Shows or hides the filled part of an upgrade marker, with a short pop when it newly becomes
 * filled.
 */
using UnityEngine;

public class GUIUpgradeObject : MonoBehaviour
{
    public GameObject Full;
	

    public void Setup(bool gained, GUIUpgradeObject previous, bool setActive = true, bool showEffect = false)
    {
        // The pop plays only on a fresh gain with the effect requested; Full starts at 1.2 scale
        // and tweens back to 1 over 0.2 seconds.
        if(Full.activeSelf == false && gained && showEffect)
        {
            Full.transform.localScale = Vector3.one*1.2f;
            LeanTween.scale(Full, Vector3.one, .2f).setEase(LeanTweenType.easeInOutSine);
        }
        else
        {
            Full.transform.localScale = Vector3.one;
        }
        Full.SetActive(gained);

        gameObject.SetActive(setActive);
    }
}
