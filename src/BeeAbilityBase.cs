/*
 * Tracks an ability's charges as one float whose integer part is the usable charge count and whose
 * fraction is progress toward the next, capped at the data's MaxCharges. An owner must call Update
 * each frame to add RechargeTime-based charge and run down the cooldown; Use spends one charge,
 * adds the cooldown, runs the subclass's OnUse and counts the use.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public abstract class BeeAbilityBase
{
    private float _charge;
    private float _cooldown;
    private float _lastChargeChange;
    protected BeeAbilityData data;
    
    protected abstract BeeAbilityData GetData();

    public BeeAbilityBase()
    {
        // GetData runs from the base constructor, before any subclass constructor body.
        data = GetData();
        _charge = 0f;
    }

    public int MaximumCharges
    {
        get { return data.MaxCharges; }
    }

    public int CurrentCharges
    {
        get { return (int)_charge; }
    }

    public float ChargeProgress
    {
        // Example: charge 1.4 of 2 gives 1 charge and progress 0.4; at the cap progress reads 1.
        get { return CurrentCharges == MaximumCharges ? 1f : _charge % 1f; }
    }

    public float ChargeRate
    {
        // A RechargeTime of 4 adds 0.25 charge per second; zero or less stops automatic recharge.
        get { return data.RechargeTime > 0f ? 1f / data.RechargeTime : 0f; }
    }

    public float Charge
    {
        get { return _charge; }
        set
        {
            float finalCharge = Mathf.Min(data.MaxCharges, value);

            if (_charge != finalCharge)
            {
                _charge = finalCharge;
                _lastChargeChange = Time.time;
            }
        }
    }

    public float TimeSinceChargeChange
    {
        get { return Time.time - _lastChargeChange; }
    }

    public bool IsUsable
    {
        get { return CurrentCharges > 0 && _cooldown <= 0f; }
    }

    public void Recharge(float value)
    {
        Charge += value * data.ManualRechargeModifier;
    }

    public void Update()
    {
        // Developer key: holding A sets the charge to 1, in debug builds only.
        if (Debug.isDebugBuild && Input.GetKey(KeyCode.A))
        {
            Charge = 1f;
        }

        Charge += ChargeRate * Time.deltaTime;
        _cooldown = Mathf.Max(0f, _cooldown - Time.deltaTime);

    }

    public bool Use(BeeBase bee)
    {
        if (IsUsable)
        {
            // Decrements the field directly, bypassing the setter, so the last change time stays
            // as it was.
            _charge--;
            _cooldown += data.Cooldown;
            OnUse(bee);

            if (!string.IsNullOrEmpty(data.ActivationSound))
                MasterAudio.PlaySound(data.ActivationSound);

            GameController.Instance.Stats.BeeAbilityUses++;

            return true;
        }

        return false;
    }

    protected abstract void OnUse(BeeBase bee);
}
