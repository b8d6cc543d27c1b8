/*
 * Tracks the player's run state: a float score, honey, three timed bonuses, a reserve pool of bee
 * stats and a row of bee anchors with the bees on them. Awake must run before Setup, because Awake
 * creates the Bees and BeeAnchors lists that Setup fills. Setup then creates the WeaponController
 * and lays out three anchors that all share _beePool. Each frame, Update rebuilds Bees from the
 * anchors, advances the weapon and counts the bonuses down. HandleInput is public and not called
 * by Update; it turns mouse presses into item pickups, bee whips, dragged usable items and weapon
 * fire. Score and honey changes are copied into GameController.Instance.Stats.
 */
using UnityEngine;
using System.Collections.Generic;
using BriraVel;

public class PlayerCore : MonoBehaviour
{
    private bool _isSetup;
    /// <summary>
    /// The score is kept as a float so that fractional points add up, and Score reads the floor of
    /// it; for example, 2.3 plus 0.9 gives 3.2, which reads as 3.
    /// </summary>
    private float _score;

    private int _honey;

    private float _damageBonus;
    private float _lootBonus;
    private float _slowdown;

    private float _holdTime;

    /// <summary>
    /// These two fields describe a usable item dragged out of an item slot; HandleInput sets them
    /// on a press over a slot and clears them on release.
    /// </summary>
    private UsableItemType _holdingItemType = UsableItemType.NONE;
    private UsableItemBase _holdingItem;

    public LayerMask TapMask;
    public LayerMask GUITapMask;

    [HideInInspector]
    public bool CanShoot = true;

    public float BeeSpawnScale = 6;

    private List<BeeStats> _beePool = new List<BeeStats>();

    public Transform Transform { get; private set; }
    public bool Holding { get; private set; }

    public bool HoldingItem
    {
        get
        {
            // This is true only while a press is held and a dragged item instance exists, so a
            // plain weapon hold reads false.
            return Holding && _holdingItem != null;
        }
    }

    public WeaponController WeaponController { get; private set; }

    public int Score
    {
        get
        {
            return Mathf.FloorToInt(_score);
        }

        set
        {
            _score = value;
            // Stats receives the floored integer, not the raw float.
            GameController.Instance.Stats.Score = Score;
        }
    }

    public int Honey { get { return _honey; } }

    public float DamageBonusDuration
    {
        get
        {
            return _damageBonus;
        }

        set
        {
            // The value is clamped at 0 so that Update's per-frame subtraction stops at 0, and
            // HasDamageBonus turns false as soon as the time runs out.
            _damageBonus = Mathf.Max(0, value);
        }
    }

    public float LootBonusDuration
    {
        get
        {
            return _lootBonus;
        }

        set
        {
            _lootBonus = Mathf.Max(0, value);
        }
    }

    public float SlowdownDuration
    {
        get
        {
            return _slowdown;
        }

        set
        {
            _slowdown = Mathf.Max(0, value);
        }
    }

    public bool HasDamageBonus
    {
        get
        {
            return DamageBonusDuration > 0;
        }
    }

    public bool HasLootBonus
    {
        get
        {
            return LootBonusDuration > 0;
        }
    }

    public bool HasSlowdown
    {
        get
        {
            return SlowdownDuration > 0;
        }
    }

    public int BeePoolSize
    {
        get
        {
            return _beePool == null ? 0 : _beePool.Count;
        }
    }

    public int RealBeeCount
    {
        get
        {
            int hiveBeeCount = 0;
            for (int i = 0; i < BeeAnchors.Count; i++)
            {
                BeeController bee = BeeAnchors[i].CurrentBee;
                // The count takes only anchors whose bee exists, is active in the hierarchy and is
                // alive; reserve entries in _beePool are not counted.
                if (bee != null && bee.gameObject.activeInHierarchy && bee.Health.IsAlive)
                {
                    hiveBeeCount++;
                }
            }

            return hiveBeeCount;
        }
    }

    public bool OutOfBees
    {
        get
        {
            // The player is out of bees only when no living bee sits on any anchor and the reserve
            // pool is also empty.
            return RealBeeCount == 0 && _beePool.Count == 0;
        }
    }

    public int[] BeeLevels { get; private set; }
    public List<BeeBase> Bees { get; private set; }
    public List<BeeAnchor> BeeAnchors { get; private set; }

    public int TotalHeatLevel
    {
        get
        {
            // The sum uses Bees as rebuilt by the latest Update, so it includes each anchor's
            // current bee whether or not that bee is alive.
            int heatLevel = 0;
            for (int i = 0; i < Bees.Count; i++)
            {
                heatLevel += Bees[i].HeatLevel;
            }

            return heatLevel;
        }
    }

    private void Awake()
    {
        Transform = GetComponent<Transform>();
        Bees = new List<BeeBase>();
        BeeAnchors = new List<BeeAnchor>();
    }

    public void Setup()
    {
        WeaponController = new WeaponController();
        // A weapon change resets Holding and _holdTime, so hold time from the old weapon is not
        // carried into the new one.
        WeaponController.OnWeaponChanged += ResetInput;

        Bees.Clear();

        WeeklyChallengeData weeklyChallengeData = DataManager.GetWeeklyChallengeData();

        // Three anchors are built, with the respawn time taken from the weekly challenge data.
        // SetupBeeAnchors returns early after its first call, so calling Setup again keeps the
        // existing anchors.
        SetupBeeAnchors(3, weeklyChallengeData.BeeRespawnTime);
    }

    public int SwapBees(int level)
    {
        int beeCount = 0;
        // The method returns how many anchors report a successful swap to the given level.
        for (int i = 0; i < BeeAnchors.Count; i++)
        {
            if (BeeAnchors[i].Swap(level))
            {
                beeCount++;
            }
        }

        return beeCount;
    }

    public void AddBees(int level, int count, bool clear = false)
    {
        if (clear)
        {
            ClearBeePool();
        }

        // The loop appends count fresh entries at the given level after any clearing; a count of 0
        // or less adds nothing.
        for (int i = 0; i < count; i++)
        {
            _beePool.Add(new BeeStats { CurrentLevel = level });
        }
    }

    public void ClearBeePool()
    {
        _beePool.Clear();
    }

    public void ClearReinforceTimers()
    {
        for (int i = 0; i < BeeAnchors.Count; i++)
        {
            BeeAnchors[i].ClearTimer();
        }
    }

    public void KillAllBees(bool clearBeePool = true)
    {
        if (clearBeePool)
        {
            ClearBeePool();
        }

        // This kills only the bees listed by the latest Update, so a bee placed on an anchor after
        // that Update is missed until the next frame.
        for (int i = 0; i < Bees.Count; i++)
        {
            Bees[i].Health.Kill();
        }
    }

    private void Update()
    {
        // Until the game is initialized nothing here runs, and neither time stat advances.
        if (!GameController.Instance.IsInitialized)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.K) && Bees.Count > 0)
        {
            Health bee = Bees[UnityEngine.Random.Range(0, Bees.Count)].GetComponent<Health>();
            if (bee != null)
            {
                Debug.Log("Killing random bee...");
                bee.Kill();
            }
        }

        // Bees is rebuilt every frame from each anchor's current bee, including dead or inactive
        // ones, unlike RealBeeCount.
        Bees.Clear();
        for (int i = 0; i < BeeAnchors.Count; i++)
        {
            BeeController bee = BeeAnchors[i].CurrentBee;
            if (bee != null)
            {
                Bees.Add(bee);
            }
        }

        // Elapsed time uses unscaled time and is counted before the pause check, so it keeps
        // growing while the game is paused.
        GameController.Instance.Stats.TimeElapsed += Time.unscaledDeltaTime;

        // While paused, the weapon, the running-state time and all three bonus timers stay frozen.
        if (GameController.Instance.GameModeController != null && GameController.Instance.GameModeController.Paused)
        {
            return;
        }

        if (WeaponController != null)
        {
            WeaponController.Update(Time.deltaTime);
        }

        if (GameController.Instance.GameState == GameController.State.RUNNING)
        {
            GameController.Instance.Stats.TimeElapsedInRunningState += Time.unscaledDeltaTime;
        }

        // The bonuses count down in scaled time, so a slowed time scale also slows their expiry.
        DamageBonusDuration -= Time.deltaTime;
        LootBonusDuration -= Time.deltaTime;
        SlowdownDuration -= Time.deltaTime;
    }

    public WeaponBase[] GetSecondaryWeapons()
    {
        if (WeaponController == null)
        {
            return null;
        }

        List<WeaponBase> secondaryWeapons = new List<WeaponBase>(2);

        // The result holds one weapon per equipped type that is not NONE, in inventory order. The
        // method returns null until Setup has created WeaponController.
        foreach (WeaponType weaponType in BriraVel.Profile.GetInventory().EquippedWeapons)
        {
            if (weaponType != WeaponType.NONE)
            {
                secondaryWeapons.Add(WeaponController.GetWeaponByType(weaponType));
            }
        }

        return secondaryWeapons.ToArray();
    }

    public int AddScore(float score)
    {
        _score += score;
        GameController.Instance.Stats.Score = Score;

        // The method returns the truncated amount added, not the new total; for example,
        // AddScore(2.7) returns 2 while _score grows by 2.7.
        return (int)score;
    }

    public int AddHoney(int honey)
    {
        // The loot bonus doubles the amount before it is added to both the run total and the
        // profile currency, and the doubled value is returned; for example, 5 becomes 10.
        if (HasLootBonus)
        {
            honey *= 2;
        }

        _honey += honey;
        BriraVel.Profile.GetInventory().AddCurrency(honey, false);

        GameController.Instance.Stats.HoneyGathered = Honey;

        return honey;
    }

    public void HandleInput()
    {
        ItemSlotController hoveringItemSlot = null;

        // The pointer is projected through both cameras: the GUI point is used for item slot hits,
        // and the world point, flattened to z = 0, is used for gameplay.
        Vector3 GUIWorldClickPos = GameController.GUICamera.ScreenToWorldPoint(Input.mousePosition);
        Vector3 worldClickPos = GameController.MainCamera.ScreenToWorldPoint(Input.mousePosition);
        worldClickPos.z = 0;

        Collider2D GUITapCollider = Physics2D.OverlapCircle(GUIWorldClickPos, 1, GUITapMask);
        if (GUITapCollider)
        {
            hoveringItemSlot = GUITapCollider.GetComponent<ItemSlotController>();
            if (Input.GetMouseButtonDown(0) && hoveringItemSlot)
            {
                // If the slot yields a type other than NONE, an instance of that item's prefab is
                // taken from the pool at the world point, and Holding starts.
                _holdingItemType = hoveringItemSlot.Get();
                if (_holdingItemType != UsableItemType.NONE)
                {
                    _holdingItem = PoolingSystem.Instance.Get<UsableItemBase>(DataManager.GetUsableItemPrefab(_holdingItemType), worldClickPos, Quaternion.identity);
                    Holding = true;
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            ItemBase item = null;
            BeeController bee = null;
            FlyBase fly = null;

            // Within radius 1, the first item found is picked up and the scan stops; otherwise the
            // first bee and the first fly found are remembered.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(worldClickPos, 1, TapMask);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (item == null)
                {
                    item = colliders[i].GetComponent<ItemBase>();
                    if (item != null)
                    {
                        item.PickUp(this);
                        break;
                    }
                }

                if (bee == null)
                {
                    bee = colliders[i].GetComponent<BeeController>();
                }

                if (fly == null)
                {
                    fly = colliders[i].GetComponent<FlyBase>();
                }
            }

            // The weapon path starts only when no item was picked up and no bee was whipped,
            // either because there was no bee or because Whip returned false.
            if (item == null && (bee == null || !bee.Whip(true)))
            {
                bool clickConsumed = true;

                // With a fly under the pointer, OnClick is never called and the click counts as
                // consumed. Otherwise any bee whose OnClick returns false blocks the hold, and
                // with no bees at all the hold starts.
                for (int i = 0; i < Bees.Count; i++)
                {
                    if (fly == null && !Bees[i].OnClick(worldClickPos))
                    {
                        clickConsumed = false;
                    }
                }

                if (clickConsumed)
                {
                    Holding = true;
                }
            }
        }

        if (_holdingItem != null)
        {
            _holdingItem.Transform.position = worldClickPos;
        }

        if (Input.GetMouseButtonUp(0) && _holdingItemType != UsableItemType.NONE)
        {
            // An item released over a slot of its own type goes back to the pool and is added to
            // that slot; released anywhere else, it activates.
            if (hoveringItemSlot && hoveringItemSlot.ItemType == _holdingItemType)
            {
                _holdingItem.PoolAnchor.Release();
                hoveringItemSlot.Add();
            }
            else
            {
                _holdingItem.Activate();
            }

            _holdingItemType = UsableItemType.NONE;
            _holdingItem = null;
        }

        // Any call without the button held clears Holding and _holdTime, which ends both dragging
        // and firing.
        if (!Input.GetMouseButton(0))
        {
            ResetInput();
        }

        if (Holding)
        {
            if (CanShoot && _holdingItemType == UsableItemType.NONE)
            {
                // The weapon fires only while no item is being dragged, and it receives the hold
                // time before this frame's increment, so the first firing frame passes 0.
                WeaponController.UseWeapon(worldClickPos, _holdTime);
            }

            _holdTime += Time.deltaTime;
        }
    }

    public void ResetInput()
    {
        Holding = false;
        _holdTime = 0;
    }

    // Private methods
    private void SetupBeeAnchors(int count, float spawnTime = 0)
    {
        // This guard makes the layout run once; later calls, even with a different count, change
        // nothing.
        if (_isSetup)
        {
            return;
        }
        _isSetup = true;

        BeeAnchors.Capacity = count;

        if (count <= 0)
        {
            Debug.LogWarning("SetupBeeAnchors called with non-positive count.");
            return;
        }

        for (int i = 0; i < BeeAnchors.Count; i++)
        {
            // Existing anchors are returned to the pool before the row is rebuilt.
            BeeAnchors[i].GetComponent<PoolAnchor>().Release();
        }
        BeeAnchors.Clear();

        // sectorSize is 1/count, and the anchors sit at sector centres from top to bottom. For
        // count 3 and BeeSpawnScale 6, y is (1.05 − 1/3)·6 = 4.3, then 0.3, then −3.7, which
        // become local heights 3.8, −0.2 and −4.2.
        float sectorSize = 2f / (count * 2f);
        for (int i = 0; i < count; i++)
        {
            float y = (1.05f - sectorSize * (i * 2 + 1)) * BeeSpawnScale;
            BeeAnchor anchor = PoolingSystem.Instance.Get<BeeAnchor>("Battle/BeeAnchor");

            Transform anchorTransform = anchor.transform;
            anchorTransform.parent = Transform;
            anchorTransform.localPosition = new Vector3(0, y - 0.5f, 0);
            // Every anchor receives the same _beePool list, together with its own index.
            anchor.Setup(_beePool, spawnTime, i);

            BeeAnchors.Add(anchor);
        }
    }

    private float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
    {
        // Damage is added to PurityLost and passed through unchanged.
        GameController.Instance.Stats.PurityLost += damage;

        return damage;
    }
}
