/*
 * Wrecking ball that swings around PivotTransform once activated, hurting targets within HitRadius
 * of the ball's center. The hit list is passed to HurtCircle, and its size triggers a single
 * crunch announcement at five entries. After RotationBeforeRelease degrees of total swing, the
 * ball stops and asks the pool to release it after DelayBeforeRelease. Dragging resets the pivot,
 * tints both sprites, and hides the trail.
 */
using System.Collections.Generic;
using UnityEngine;

public class UsableItemWreckingBall : UsableItemBase
{
    private const int _crunchTreshold = 5;

    /// <summary>
    /// Cleared on each activation, so hits from an earlier use don't carry over.
    /// </summary>
    private List<GameObject> _hitBlacklist = new List<GameObject>(64);

    public Transform        PivotTransform;
    public Transform        BallCenterTransform;
    public GameObject       TrailObject;
    public tk2dBaseSprite   SpriteChain;
    public tk2dBaseSprite   SpriteBall;
    public float            SwingVelocity;
    public float            HitRadius;
    public LayerMask        HitMask;
    public float RotationBeforeRelease = 180;
    public float DelayBeforeRelease;
    public Color FadeColor;

    private Quaternion _initialRotation;
    private float      _totalRotation;
    private bool       _crunchy;

    protected override void OnAwake()
    {
        // Restored on each activation, because dragging sets the pivot to identity.
        _initialRotation = PivotTransform.rotation;
    }

    protected override void OnActivate()
    {
        PivotTransform.rotation = _initialRotation;

        _totalRotation = 0;
        _hitBlacklist.Clear();
        _crunchy = false;

        DarkTonic.MasterAudio.MasterAudio.PlaySound("Wreckingball");
    }

    public override UsableItemType GetItemType()
    {
        return UsableItemType.WRECKING_BALL;
    }

    protected override void OnDragUpdate()
    {
        PivotTransform.rotation = Quaternion.identity;
        SetSpriteColors(FadeColor);
        TrailObject.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
        float rotation = Time.deltaTime * SwingVelocity;
        // Abs makes a negative SwingVelocity count the same; at 360 degrees per second with the
        // default 180, release comes after half a second.
        _totalRotation += Mathf.Abs(rotation);
        if (_totalRotation > RotationBeforeRelease)
        {
            // Called on every frame past the limit; in the meantime the ball neither moves nor
            // hurts anything.
            PoolAnchor.ReleaseAfter(DelayBeforeRelease);
        }
        else
        {
            PivotTransform.Rotate(0, 0, rotation);

            BattleUtility.HurtCircle(
                BallCenterTransform.position,
                HitRadius,
                HitMask,
                Data.Damage,
                4.0f,
                _hitBlacklist,
                OnKills);

            SetSpriteColors(Color.white);
            TrailObject.SetActive(true);
        }

        // _crunchy limits the announcement to once per activation.
        if (!_crunchy && _hitBlacklist.Count >= _crunchTreshold)
        {

            PoolingSystem.Instance.Get("Battle/AnnouncementCrunch");
            _crunchy = true;
        }
    }

    private void SetSpriteColors(Color color)
    {
        SpriteChain.color = color;
        SpriteBall.color = color;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The editor draws the hit circle at the ball's center.
        Gizmos.DrawWireSphere(BallCenterTransform.position, HitRadius);
    }
}
