/*
 * Shows a bee ability's recharge as a vertically clipped bar that is hidden while the ability is
 * usable and fades while it charges.
 */
using UnityEngine;

public class BeeAbilityBarController : MonoBehaviour
{
    private BeeAbilityBase _ability;

    public Color BaseColor = Color.white;

    public tk2dSprite Background;
    public tk2dClippedSprite Foreground;


    public void Setup(BeeAbilityBase ability)
    {
        Background.color = Color.clear;
        Foreground.color = Color.clear;

        // With no ability the component disables itself, so Update never reads a null _ability.
        if (ability == null)
        {
            this.enabled = false;
            return;
        }

        _ability = ability;
    }

    void Update()
    {
        if (_ability.IsUsable)
        {
            Background.color = Color.clear;
            Foreground.color = Color.clear;
        }
        else
        {
            // Alpha is 4 minus 4 times the time since the charge last changed: 4 at 0 s, 1 at 0.75
            // s, 0 at 1 s.
            float opacity = (10.0f - _ability.TimeSinceChargeChange * 10.0f) / 2.5f;
            Background.color = new Color(1, 1, 1, opacity);

            BaseColor.a = opacity;
            Foreground.color = BaseColor;

            Foreground.SetHeight(Mathf.Min(1, _ability.Charge));
        }
    }
}
