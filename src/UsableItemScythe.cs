/*
 * Scythe wheel that, once activated, spins and hurts everything within a circle each frame. Damage
 * is scaled by frame time, so the data's Damage acts as a rate per second. Range sets both the hit
 * radius and the object's scale, and Duration sets the active time. Half a second before Duration
 * ends, the spin speeds up; after it, the wheel accelerates to the left. Two sounds are faded
 * depending on whether the frame hit anything, and both stop on disable.
 */
using BriraVel;
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class UsableItemScythe : UsableItemBase
{
    private tk2dSprite _sprite;
    private Vector3 _velocity;
    private float _effectiveRotationVelocity;
    private PlaySoundResult _rollPlayResult;
    private PlaySoundResult _cutPlayResult;
    private float _hitRadius;

    public float           _duration;
    public float RotationVelocity;
    public LayerMask       HitMask;
    public Color FadeColor;
    public float EscapeAcceleration = 1;

    [SoundGroup]
    public string RollSound;

    [SoundGroup]
    public string CutSound;

    protected override void OnAwake()
    {
        _sprite = GetComponent<tk2dSprite>();
    }

    protected override void OnDataLoaded(ItemData data)
    {
        _hitRadius = data.Range;
        // The scale equals Range, so the sprite grows with the same value as the hit radius.
        transform.localScale = Vector3.one * data.Range;
        _duration = data.Duration;
    }

    protected override void OnActivate()
    {
        _velocity = Vector3.zero;
        // Reset on each activation, since a pooled wheel would otherwise keep the faster spin from
        // its last use.
        _effectiveRotationVelocity = RotationVelocity;
        _rollPlayResult = MasterAudio.PlaySound(RollSound);
        _cutPlayResult = MasterAudio.PlaySound(CutSound);

        SetSoundVolume(_rollPlayResult, 1);
        SetSoundVolume(_cutPlayResult, 0);
    }

    public override UsableItemType GetItemType()
    {
        return UsableItemType.SCYTHE_WHEEL;
    }

    protected override void OnDragUpdate()
    {
        _sprite.color = FadeColor;
    }

    protected override void OnActiveUpdate()
    {
        // Spin increased
        if (_activeTimer > _duration - 0.5f)
            _effectiveRotationVelocity += RotationVelocity * Time.deltaTime;

        // Escape acceleration
        if (_activeTimer > _duration)
            _velocity += Vector3.left * EscapeAcceleration * Time.deltaTime;

        // Spin itself
        Transform.Rotate(Vector3.forward, _effectiveRotationVelocity * Time.deltaTime);

        // Move itself
        Transform.position = Transform.position + _velocity * Time.deltaTime;

        // Damage times deltaTime spreads the data's Damage over a second; 100 at 60 fps is about
        // 1.67 per frame.
        bool hasHit = BattleUtility.HurtCircle(Transform.position, _hitRadius, HitMask, Data.Damage * Time.deltaTime,
    0.05f, null, this.OnKills);
        // The roll sound plays alone when nothing is hit; on a hit, it is muted and the cut sound
        // is set to volume 10.
        SetSoundVolume(_rollPlayResult, hasHit ? 0 : 1);
        SetSoundVolume(_cutPlayResult, hasHit ? 10 : 0);        

        // Undoes the FadeColor tint set while dragging.
        _sprite.color = Color.white;
    }

    private void SetSoundVolume(PlaySoundResult sound, float volume)
    {
        // Both sound helpers do nothing when the result or its ActingVariation is null.
        if (sound != null && sound.ActingVariation != null)
            sound.ActingVariation.AdjustVolume(volume);
    }

    private void StopSound(PlaySoundResult sound)
    {
        if (sound != null && sound.ActingVariation != null)
            sound.ActingVariation.Stop();
    }

    private void OnDisable()
    {
        // Stops both sounds when the wheel is disabled, so they don't outlive it.
        StopSound(_rollPlayResult);
        StopSound(_cutPlayResult);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _hitRadius);
    }
}
