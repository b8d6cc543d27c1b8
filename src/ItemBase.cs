/*
 * Base for pooled pickup items. Setup gives the item a launch velocity, and Update applies 2D
 * gravity until pickup. PickUp plays a sound, counts the item, then calls the derived OnPickUp and
 * OnAnnounce. The base OnPickUp releases the item to the pool, either at once or after a
 * grow-and-fade effect; the derived items call it last.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(PoolAnchor))]
public abstract class ItemBase : MonoBehaviour
{
    protected readonly float __announceDuration = 2.0f;

    public float PickUpEffectDuration = 0.2f;
    public float PickUpEffectDelta = 8.0f;

    private Transform          _transform;
    private PoolAnchor         _poolAnchor;
    private Vector3            _velocity;
    private bool               _pickedUp;
    protected tk2dSprite       _sprite;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _poolAnchor = GetComponent<PoolAnchor>();
        _sprite = GetComponent<tk2dSprite>();
    }

    public void Setup(Vector3 bias)
    {
        // Velocity is the bias plus a random point in the unit circle, times 5; bias (1,6,0) and
        // random (0.2,-0.4) gives (6,28,0).
        _velocity = (bias + (Vector3)Random.insideUnitCircle) * 5f;
        // Reset here because pooled items are reused; without it, a reused item would stay frozen
        // and ignore pickups.
        _pickedUp = false;
        _sprite.scale = Vector3.one;
        _sprite.color = Color.white;
    }

    private void Update()
    {
        if (!_pickedUp)
        {
            _velocity += (Vector3)Physics2D.gravity * Time.deltaTime;
            _transform.position += _velocity * Time.deltaTime;
        }
    }

    public void PickUp(PlayerCore player)
    {
        // Pickup happens once per spawn, until Setup clears the flag.
        if (_pickedUp)
            return;
        
        DarkTonic.MasterAudio.MasterAudio.PlaySound("ItemPick");
        _pickedUp = true;
        GameController.Instance.Stats.CollectableItemsGathered++;
        OnPickUp(player);
        // OnAnnounce runs after OnPickUp, so it can show values stored during pickup, such as the
        // honey amount.
        OnAnnounce(GameController.Instance.Announcer, _sprite.CurrentSprite.name);
    }

    protected virtual void OnPickUp(PlayerCore player)
    {
        if (PickUpEffectDuration > 0)
            StartCoroutine(ReleaseRoutine());
        else
            _poolAnchor.Release();
    }

    protected virtual void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
    }

    private IEnumerator ReleaseRoutine()
    {
        float start = Time.time;
        while (true)
        {
            // Uses Time.time, so the effect follows scaled game time.
            float elapsed = Time.time - start;
            if (elapsed >= PickUpEffectDuration)
                break;

            // Scale grows linearly while alpha falls to 0; with duration 0.2 and delta 8, at 0.1 s
            // the scale is 1.8 and alpha is 0.5.
            float scale = 1.0f + elapsed * PickUpEffectDelta;
            _sprite.scale = new Vector3(scale, scale, 1);

            float alpha = 1.0f - elapsed / PickUpEffectDuration;
            _sprite.color = new Color(1, 1, 1, alpha);

            yield return 0;
        }
        _poolAnchor.Release();
    }
}
