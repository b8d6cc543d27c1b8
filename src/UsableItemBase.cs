/*
 * Base for pooled usable items that the player drags and then activates. Before activation, Update
 * eases the game slowdown toward 1 as drag time grows and calls OnDragUpdate. After Activate, it
 * calls OnActiveUpdate and counts active time. Item data is looked up by GetItemType and passed to
 * OnDataLoaded once loading finishes. Fly kills reported through OnKills are counted per use, and
 * the best count is saved to stats on disable.
 */
using System.Collections;
using System.Collections.Generic;
using BriraVel;
using UnityEngine;

[RequireComponent(typeof(PoolAnchor))]
public abstract class UsableItemBase : MonoBehaviour
{
    public ItemData Data;
    public abstract UsableItemType GetItemType();

    protected abstract void OnDragUpdate();
    protected abstract void OnActiveUpdate();

    public bool IsActive { get; private set; }
    public Transform Transform { get; private set; }
    public PoolAnchor PoolAnchor { get; private set; }

    protected float _activeTimer;
    protected float _dragUnscaledTimer;

    protected int _killCount;

    private void Awake()
    {
        Transform = GetComponent<Transform>();
        PoolAnchor = GetComponent<PoolAnchor>();

        // If there is no entry, the object is destroyed before OnAwake, so the derived setup never
        // runs.
        if (!DataManager.GetItemData().TryGetValue(GetItemType(), out Data))
        {
            Debug.LogError("ItemData not found for ItemType: [" + GetItemType() + "]");
            Destroy(gameObject);
            return;
        }

        OnAwake();
    }

    private IEnumerator Start()
    {
        // Start runs once per object, so reusing an item from the pool does not read the data
        // again.
        while (!DataManager.DataLoaded)
            yield return null;

        ItemData data = null;
        if (DataManager.GetItemData().TryGetValue(GetItemType(), out data))
            OnDataLoaded(data);
        else
            NDF.Debug.LogWarningFormat("No item data found for item type: {0}", default(NDF.Debug.cat), GetItemType());
    }

    private void OnEnable()
    {
        // Per-use state is reset here because pooled items come back enabled for each new use.
        IsActive = false;
        _activeTimer = 0;
        _dragUnscaledTimer = 0;
        _killCount = 0;
    }

    private void OnDisable()
    {
        if (GameController.Instance == null || GameController.Instance.Stats == null)
            return;

        // Keeps the record for the most fly kills by a single use.
        if (_killCount > GameController.Instance.Stats.ItemKillsAtOnce)
            GameController.Instance.Stats.ItemKillsAtOnce = _killCount;
    }

    private void Update()
    {
        if (IsActive)
        {
            OnActiveUpdate();
            _activeTimer += Time.deltaTime;
        }
        else
        {
            // Slow down time on drag
            if (GameController.Instance.HasFinished)
            {
                // Once the battle has finished, an item still being dragged is activated at once.
                Activate();
            }
            else
            {
                float value = DataManager.GetBattleSettings().ItemDragSlowdown;
                // Starts at ItemDragSlowdown and rises by 0.1 per unscaled second, capped at 1; a
                // setting of 0.3 reaches 0.5 after 2 s and 1 after 7 s.
                value = Mathf.Min(1, value + _dragUnscaledTimer * 0.1f);
                GameController.Instance.SetSlowdown(value);
                OnDragUpdate();
            }
            // Unscaled time keeps the drag timer at real speed even while the game is slowed.
            _dragUnscaledTimer += Time.unscaledDeltaTime;
        }
    }

    public void Activate()
    {
        // Stats and analytics record each use only once.
        if (!IsActive)
        {
            OnActivate();
            IsActive = true;
            GameController.Instance.Stats.AddItemUse(GetItemType());
            AnalyticsWrapper.BoosterUsed(GetItemType(), GameController.Instance.Stats.CurrentWave);
        }
    }

    public string GetTypeName()
    {
        return GetItemType().ToString();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDataLoaded(ItemData data)
    {
    }

    protected virtual void OnActivate()
    {
    }

    protected void OnKills(List<GameObject> kills)
    {
        for (int i = 0; i < kills.Count; ++i)
        {
            // Only Fly-layer objects count, and the per-use count grows only while this object is
            // active.
            if (kills[i].layer == LayerMask.NameToLayer("Fly"))
            {
                GameController.Instance.Stats.ItemKills++;
                if (gameObject.activeInHierarchy)
                    _killCount++;
            }
        }
    }
}
