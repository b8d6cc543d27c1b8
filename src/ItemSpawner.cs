using System;
using System.Collections.Generic;
using BriraVel;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
    public class Entry
    {
        public float  Delay;
        public string ItemType;

        public Entry Copy(float delayOffset = 0)
        {
            return new Entry { Delay = Delay + delayOffset, ItemType = ItemType };
        }
    }

    private Transform     _transform;
    private float         _timer;
    private CustomStack<float> _spawnQueue;
    private KeyLottery    _lootTable;
    private WeaponBase[]  _equippedWeapons;

    private bool          _dirty;

    public float HorizontalScale;
    public float VelocityBase;
    public float OffsetModifier;

    public bool Paused { get; set; }

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _spawnQueue = new CustomStack<float>();
    }

    private void Update()
    {
        SortQueue();

        if (GameController.Instance.GameState != GameController.State.RUNNING)
            return;

        #if DEV
        if (Input.GetKeyDown(KeyCode.V))
        {
            if (_lootTable != null)
            {
                string itemType = _lootTable.Get();
                if (!String.IsNullOrEmpty(itemType))
                    Spawn(itemType);
                else
                    Debug.LogWarning("Cannot spawn item, empty loot table.");
            }
            else
                Debug.LogWarning("Cannot spawn item, loot table is null.");
        }
        #endif

        if (Paused)
            return;

        if (_spawnQueue.Count > 0 && _lootTable != null && _lootTable.Count > 0)
        {
            while (_spawnQueue.Count > 0 && _spawnQueue.Peek() < _timer)
            {
                _spawnQueue.Pop();
                Spawn(_lootTable.Get());
            }
            _timer += Time.deltaTime;
        }
    }

    public void ClearQueue()
    {
        _spawnQueue.Clear();
        _timer = 0;
    }

    public void SetLootTable(Dictionary<string, int> rates, WeaponBase[] equippedWeapons, int? seed = null)
    {
        if (rates == null)
        {
            rates = new Dictionary<string, int>();
            foreach (var pair in DataManager.GetBattleSettings().DefaultItemSpawnRates)
                rates.Add(pair.Key, (int)(pair.Value * 10));
        }

        if (rates.ContainsKey("item_gold_loot"))
            rates.Remove("item_gold_loot");

        foreach (var pair in rates)
            PoolingSystem.Instance.Prepare(DataManager.GetBattleItemPrefab(pair.Key), 4);

        _lootTable = new KeyLottery(rates, seed);
        _equippedWeapons = equippedWeapons;
    }

    public void ResetLootTableRNG(int? seed = null)
    {
        if (_lootTable != null)
            _lootTable.ResetRNG(seed);
    }

    public void AddToQueue(bool clear, int count, float duration, float delay = 0.0f)
    {
        if (clear)
            ClearQueue();

        if (count <= 0)
            return;

        float step = duration > 0 ? duration / (count + 1) : 0.0f;

        for (int i = 0; i < count; ++i)
        {
            float time = delay + (i + 1) * step + UnityEngine.Random.Range(-step * 0.5f, step * 0.5f);
            _spawnQueue.Push(time);
        }

        _dirty = true;
    }

    private void SortQueue()
    {
        if (_dirty)
        {
            _spawnQueue.Sort((x, y) => y.CompareTo(x));
            _dirty = false;
        }
    }

    private void Spawn(string itemType)
    {
        if(GameController.Instance.HasFinished)
            return;

        if (itemType == "item_radiation_reducer")
        {
            itemType = "item_honey_loot";
        }
        else if (itemType == "item_health_pack")
        {
            bool maxHealth = true;
            var bees = GameController.Instance.Player.Bees;
            for (int i = 0; i < bees.Count; ++i)
            {
                if (bees[i].Health.Factor < 1.0f)
                {
                    maxHealth = false;
                    break;
                }
            }
            if (maxHealth)
                itemType = "item_honey_loot";
        }
        else if (itemType == "item_ammo_crate")
        {
            bool maxAmmo = true;
            var weapons = GameController.Instance.Player.GetSecondaryWeapons();
            if (weapons != null)
            {
                for (int i = 0; i < weapons.Length; ++i)
                {
                    if (weapons[i].RoundsInClip < weapons[i].MaxRoundsInClip)
                    {
                        maxAmmo = false;
                        break;
                    }
                }
            }
            if (maxAmmo)
                itemType = "item_bomb";
        }

        float dir = UnityEngine.Random.value - 0.5f;
        Vector3 position = _transform.position + new Vector3(dir * HorizontalScale, 0.0f, 0.0f);
        string itemPath = DataManager.GetBattleItemPrefab(itemType);

        if(itemType == "item_weapon")
        {
            if(_equippedWeapons == null)
            {
                Spawn("item_damage_boost");
                return;
            }

            List<WeaponType> types = new List<WeaponType>(2);
            foreach(var w in _equippedWeapons)
            {
                if (w != null && w.Stats.GetWeaponType() != WeaponType.MELEE && w.RoundsInClip < w.MaxRoundsInClip)
                    types.Add(w.Stats.GetWeaponType());
            }

            if(types.Count > 0)
            {
                var item = PoolingSystem.Instance.Get<ItemWeapon>(itemPath, position);
                item.Setup(new Vector3(-dir * OffsetModifier, VelocityBase, 0.0f));
                item.SetWeaponType(Utility.ArrayGetRandom(types.ToArray()));
            }
            else
                Spawn("item_damage_boost");
        }
        else
        {
            PoolingSystem.Instance.Get<ItemBase>(itemPath, position).Setup(new Vector3(-dir * OffsetModifier,VelocityBase, 0.0f));
        }
    }
}
