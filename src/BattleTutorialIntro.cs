/*
 * Runs a scripted battle tutorial as one coroutine on the scene's single instance. Run() starts
 * RunRoutine, and the static Running flag refuses a second run while one is in progress. The
 * routine relaxes the game controller's rules (unlimited ammo and items, no restart or exit) and
 * hides BriraVelSystem. It then moves through three phases: a melee kill of one fly, then eight
 * flies with the automatic weapon, then one use of each of three items while soldier flies keep
 * spawning. At the end it equips the player's real items, restores the controller flags in two
 * steps and reports each milestone to analytics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BriraVel;
using NDF;

/// <summary>
/// 전투화면의 튜토리얼 처리
/// </summary>
public class BattleTutorialIntro : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one Run() drives.
	/// </summary>
	private static BattleTutorialIntro _instance;
    /// <summary>
    /// True from the start of the tutorial until the epilogue; RunRoutine checks it to refuse
    /// overlapping runs.
    /// </summary>
    public static bool Running { get; private set; }
	
	public ItemSlotController ItemSlot0;
	public ItemSlotController ItemSlot1;
	public ItemSlotController ItemSlot2;

    public WeaponSlotController WeaponSlot0;
    public WeaponSlotController WeaponSlot1;
    public WeaponSlotController WeaponSlot2;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// StartCoroutine runs the routine synchronously up to its first yield, so Running is already
    /// true before a second Run() call in the same frame can check it.
    /// </summary>
    public static void Run()
    {
        if (_instance == null)
        {
            NDF.Debug.LogWarning("No BattleTutorialIntro in the scene.");
            return;
        }

        _instance.StartCoroutine(_instance.RunRoutine());
    }

    IEnumerator RunRoutine()
    {
        if (Running)
        {
            NDF.Debug.LogWarning("BattleTutorialIntro in the scene.");
            yield break;
        }

        AnalyticsWrapper.Custom("BattleTutorial", false, AnalyticsWrapper.Param("progress", "tutorial_started"));
        GameController.Instance.BGController.PlayMusic(-1);
        
        // These flags stay set for all phases. Ammo and items go back to limited right after the
        // phases, while restart, exit and BriraVelSystem wait a further 2 seconds.
        Running = true;
        GameController.Instance.UnlimitedAmmo = true;
        GameController.Instance.UnlimitedItems = true;
        GameController.Instance.PreventRestart = true;
        GameController.Instance.PreventExit = true;
        BriraVelSystem.Hide = true;

        // One pooled pointer serves all three phases. It is hidden between uses and returned to
        // the pool at the end of phase #2, so nothing after that may touch it.
        var pointer = PoolingSystem.Instance.Get<Transform>("TutorialPointer");
        pointer.SetActive(false);

        /// Phase #0 - 기본 공격으로 modal 처리
        {
            WeaponSlot0.Equip(GameController.Instance.Player.WeaponController.GetWeaponByType(WeaponType.MELEE));
            yield return new WaitForSeconds(2f);
            
            var spawner = GameController.Instance.FlySpawner;
            var fly = spawner.Spawn(new LevelData.FlyData { ID = "fly_parasite" });
            
            yield return new WaitForSeconds(1.5f);
            
            pointer.SetActive(true);
            // The loop ends on the spawner's total fly count, not on this fly alone. While the fly
            // is at x < 0 with full health (Factor == 1), SetSlowdown(0f) is applied each frame;
            // damaging it or its reaching x >= 0 resets the slowdown.
            while (GameController.Instance.FlySpawner.CurrentFlyCount > 0)
            {
                if (fly.transform.position.x < 0
                    && fly.Health.Factor == 1)
                {
                    GameController.Instance.SetSlowdown(0f);
                }
                else
                {
                    GameController.Instance.ResetSlowdown();
                }
                
                pointer.transform.position = fly.transform.position;
                yield return null;
            }
            // The loop can exit while the slowdown is still set, so it is reset once more here.
            GameController.Instance.ResetSlowdown();
            
            pointer.SetActive(false);
            yield return new WaitForSeconds(1f);

            AnalyticsWrapper.Custom("BattleTutorial", false, AnalyticsWrapper.Param("progress", "phase_1_complete"));
        }

        /// Phase #1 - 자동 공격
        {
            WeaponSlot1.Equip(GameController.Instance.Player.WeaponController.GetWeaponByType(WeaponType.AUTOMATIC));
            pointer.SetActive(true);
            pointer.transform.position = WeaponSlot1.transform.position;
            
            // Waits for the player to pick the automatic weapon, which was just put in
            // WeaponSlot1.
            while (GameController.Instance.Player.WeaponController.CurrentWeapon.Stats.GetWeaponType() != WeaponType.AUTOMATIC)
            {
                yield return 0;   
            }

            pointer.SetActive(false);
            yield return new WaitForSeconds(1f);

            var flies = new List<FlyBase>();
            // Altitudes step down by 0.19 from 0.75: i = 0 gives 0.75, i = 7 gives 0.75 - 1.33 =
            // -0.58.
            for (var i = 0; i < 8; i++)
            {
                flies.Add(GameController.Instance.FlySpawner.Spawn(new LevelData.FlyData { ID = "fly_parasite", Altitude = 0.75f - i * 0.19f }));
            }

            yield return new WaitForSeconds(1.5f);

            FlyBase target = flies[0];
            pointer.SetActive(true);
            pointer.transform.position = target.transform.position;
            var pointerVelocity = Vector3.zero;

            while (GameController.Instance.FlySpawner.CurrentFlyCount > 0)
            {
                // Retargets to the first living fly in spawn order. If no listed fly is alive but
                // other flies keep the count above zero, the dead target is kept.
                if (target.Health.IsAlive == false)
                {
                    for (var i = 0; i < flies.Count; i++)
                    {
                        if (flies[i].Health.IsAlive)
                        {
                            target = flies[i];
                            break;
                        }
                    }
                }

                // Unscaled time keeps the pointer moving during any slowdown. The offset circles
                // the target with radius 1 at 3 radians per second, and SmoothDamp (smooth time
                // 0.1) eases toward that point, with pointerVelocity carried between frames.
                var t = Time.unscaledTime * 3f;
                var offset = new Vector3(1f * Mathf.Sin(t), 1f * Mathf.Cos(t), 0);

                pointer.transform.position = Vector3.SmoothDamp(pointer.transform.position,
                    target.transform.position + offset, ref pointerVelocity, 0.1f);

                yield return null;
            }
            pointer.SetActive(false);
            yield return new WaitForSeconds(1f);

            AnalyticsWrapper.Custom("BattleTutorial", false, AnalyticsWrapper.Param("progress", "phase_2_complete"));
        }

        /// Phase #2 - 아이템 사용
        {
            // The tween runs from the current item slot to the origin. BoosterRoutine moves the
            // start point to each slot in turn, and PointerTweeningRoutine toggles the tween on
            // and off.
            var tweener = pointer.GetComponent<TransformPositionTweener>();
            tweener.StartTweenPoint = ItemSlot0.transform.position;
            tweener.TargetTweenPoint = new Vector3(0f, 0f, 0f);

            var tweenerRoutine = StartCoroutine(PointerTweeningRoutine(tweener));
            pointer.SetActive(true);

            // Soldier flies spawn throughout all three item steps and stop only after the last
            // item is used.
            var spawnerRoutine = StartCoroutine(Phase3SpawnRoutine());

            // The three item steps run strictly in order; each one finishes only once its item
            // type has been used at least once.
            yield return StartCoroutine(BoosterRoutine(ItemSlot0, UsableItemType.EXPLOSIVE_BARREL, tweener));
            yield return StartCoroutine(BoosterRoutine(ItemSlot1, UsableItemType.WRECKING_BALL, tweener));
            yield return StartCoroutine(BoosterRoutine(ItemSlot2, UsableItemType.SCYTHE_WHEEL, tweener));
            
            // BoosterRoutine cleared this slot to NONE, so the scythe wheel is re-equipped with 99
            // for the remaining flies.
            ItemSlot2.ForceEquip(UsableItemType.SCYTHE_WHEEL, 99);

            StopCoroutine(tweenerRoutine);
            pointer.SetActive(false);
            PoolingSystem.Release(pointer.gameObject);

            StopCoroutine(spawnerRoutine);

            // Waits for the flies that are still alive after spawning stops.
            while (GameController.Instance.FlySpawner.CurrentFlyCount > 0)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(1f);
        }
        
        // From here the player gets their real loadout, limited by inventory.
        EquipItem(ItemSlot0, UsableItemType.EXPLOSIVE_BARREL);
        EquipItem(ItemSlot1, UsableItemType.WRECKING_BALL);
        EquipItem(ItemSlot2, UsableItemType.SCYTHE_WHEEL);
		WeaponSlot2.Equip(GameController.Instance.Player.WeaponController.GetWeaponByType(WeaponType.PENETRATING));
        
        GameController.Instance.UnlimitedAmmo = false;
        GameController.Instance.UnlimitedItems = false;

        yield return new WaitForSeconds(2f);
        BriraVelSystem.Hide = false;
        GameController.Instance.PreventRestart = false;
        GameController.Instance.PreventExit = false;

        /// Epilogue
        {
            AnalyticsWrapper.Custom("BattleTutorial", false, AnalyticsWrapper.Param("progress", "tutorial_complete"));
            Running = false;
        }
    }

    /// <summary>
    /// Caps the slot at the smaller of the item's max carry amount and the owned count. For
    /// example, max 3 and 10 owned gives 3, while 0 owned gives 0.
    /// </summary>
    void EquipItem(ItemSlotController slot, UsableItemType type)
    {
        var maxItemSlot = DataManager.GetItemData(type).MaxCarryAmount;
        var itemCount = Profile.GetInventory().GetItemCount(type);

        slot.ForceEquip(type, Mathf.Min(maxItemSlot, itemCount));
    }

    /// <summary>
    /// Equips 99 of the type and, each frame, keeps the pointer's tween starting at this slot. It
    /// waits for the battle stat's use count of the type to reach 1; if the type was already used
    /// earlier, it proceeds at once. After 0.5 seconds it empties the slot.
    /// </summary>
    IEnumerator BoosterRoutine(ItemSlotController slot, UsableItemType type, TransformPositionTweener tweener)
    {
        slot.ForceEquip(type, 99);

        while (GameController.Instance.Stats.GetItemUseCount(type) < 1)
        {
            tweener.StartTweenPoint = slot.transform.position;
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        slot.ForceEquip(UsableItemType.NONE, 0);
    }

    /// <summary>
    /// After a 1-second wait, spawns one soldier fly every 0.333 seconds (about three a second) at
    /// an altitude drawn between 0.6 and -0.6. It never ends by itself; the caller stops it.
    /// </summary>
    IEnumerator Phase3SpawnRoutine()
    {
        yield return new WaitForSeconds(1f);
        
        while (true)
        {
            GameController.Instance.FlySpawner.Spawn(new LevelData.FlyData { ID = "fly_soldier", Altitude = Random.Range(0.6f, -0.6f) });
            yield return new WaitForSeconds(0.333f);
        }         
    }

    /// <summary>
    /// Blinks the pointer's tween: it is enabled for TweenDelay + TweenTime, disabled for 0.7
    /// seconds, and repeats until the caller stops the coroutine.
    /// </summary>
    IEnumerator PointerTweeningRoutine(TransformPositionTweener tweener)
    {
        tweener.enabled = false;
        while (true)
        {
            tweener.enabled = true;
            yield return new WaitForSeconds(tweener.TweenDelay + tweener.TweenTime);

            tweener.enabled = false;
            yield return new WaitForSeconds(0.7f);
        }         
    }
}
