/*
 * Spawns bees one at a time at this anchor from a list of bee stats, keeping at most one bee here.
 * Setup starts a per-frame coroutine that pops the list's last entry when no bee is present and
 * the spawn timer has run out. When a bee dies or is deactivated, it starts a countdown shown
 * under Root. While BriraVelSystem is active the countdown is skipped so a replacement appears at
 * once. Swap and ClearTimer change the same CurrentBee and _spawnTimer that the coroutine reads
 * each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriraVel;

/*
 * BeeAnchor handles the logic for spawning new bees.
 * 
 * It is strictly responsible for an active level.
 * However, many GUI/UI events might go through this anchor.
 */
public class BeeAnchor : MonoBehaviour
{
    private const string _swapEffectPrefab = "Battle/BeeSwapEffect";

    private float _spawnTimer;
    private int _heightIndex;

    private bool _running;

    public Transform Transform { get; private set; }
    public BeeController CurrentBee { get; private set; }

    public GameObject Root;
    public tk2dTextMesh TimerText;
    public GameObject ReturnButton;

    void Awake()
    {
        Transform = GetComponent<Transform>();

        if(ReturnButton != null)
        {
            ReturnButton.SetActive(false);
        }
    }

    public void Setup(List<BeeStats> bees, float spawnTime, int heightIndex)
    {
        // _running is never cleared, so each anchor can be set up only once; later calls only log.
        if (_running)
        {
            Debug.LogWarning("Attempted to setup BeeAnchor multiple times.");
            return;
        }
        _running = true;
        
        _heightIndex = heightIndex;

        Root.SetActive(false);

        StartCoroutine(UpdateRoutine(bees, spawnTime));
    }

    public void ClearTimer()
    {
        // A dead bee is dropped so that, with the timer zeroed, the coroutine spawns the next bee
        // on its next frame instead of waiting out the countdown.
        if (CurrentBee != null && !CurrentBee.Health.IsAlive)
        {
            CurrentBee = null;
        }

        _spawnTimer = 0.0f;
    }

    public bool Swap(int level)
    {
        if (CurrentBee == null || !CurrentBee.Health.IsAlive)
        {
            return false;
        }

        // The old bee is released before InitBee, but CurrentBee still points to it there, so the
        // new bee starts at the old bee's position.
        PoolingSystem.Release(CurrentBee.gameObject);
        InitBee(level, true);

        Transform t = PoolingSystem.Instance.Get<Transform>(_swapEffectPrefab, CurrentBee.Transform.position);
        t.SetParent(CurrentBee.Transform);

        return true;
    }

    public void OnClick_Return()
    {
        if(CurrentBee == null)
        {
            return;
        }

        CurrentBee.Whip(true);
    }

    private IEnumerator UpdateRoutine(List<BeeStats> bees, float spawnTime)
    {
        _spawnTimer = 0.0f;

        while (true)
        {
            if (GameController.Instance.HasFinished)
            {
                Root.SetActive(false);
                break;
            }

            if (CurrentBee == null)
            {
                if (bees.Count == 0)
                {
                    Root.SetActive(false);
                }
                else if (_spawnTimer <= 0.0f)
                {
                    Root.SetActive(false);

                    // Bees come from the end of the caller's list, which is shrunk in place, so
                    // the last entry spawns first.
                    BeeStats bee = bees[bees.Count - 1];
                    bees.RemoveAt(bees.Count - 1);

                    InitBee(bee.CurrentLevel, false);
                }
                else
                {
                    if (BriraVelSystem.BBActive)
                    {
                        // Holding the timer at 0 makes the next frame spawn.
                        _spawnTimer = 0;
                    }
                    else
                    {
                        _spawnTimer -= Time.deltaTime;
                    }
                }
            }
            else
            {
                if (!CurrentBee.gameObject.activeInHierarchy || !CurrentBee.Health.IsAlive)
                {
                    CurrentBee = null;

                    // The countdown starts only when bees remain; during BriraVel the timer stays
                    // at or below 0, so the empty branch spawns next frame.
                    if (bees.Count > 0 && !BriraVelSystem.BBActive)
                    {
                        _spawnTimer = spawnTime;
                        Root.SetActive(true);
                    }
                }
            }

            if (_spawnTimer > 0.0f)
            {
                // The format shows one decimal followed by a literal s, so 2.345 becomes 2.3s.
                TimerText.text = Mathf.Max(0, _spawnTimer).ToString("0.0s");
            }

            if (CurrentBee != null && ReturnButton != null)
            {
                ReturnButton.SetActive(CurrentBee.HeatLevel > 0);
            }

            yield return null;
        }

        if(ReturnButton != null)
        {
            ReturnButton.SetActive(false);
        }
    }

    private void InitBee(int level, bool instant)
    {
        string prefab = MakePrefabName(level);
        BeeController newBee = PoolingSystem.Instance.Get<BeeController>(prefab);

        newBee.Transform.parent = this.transform;
        newBee.Transform.localPosition = Vector3.zero;

        if (instant && CurrentBee != null)
        {
            newBee.Setup(CurrentBee.Transform.position);
        }
        else
        {
            newBee.Setup();
        }

        // Each height index shifts sprite layers by 5, so index 2 gives an offset of 10.
        newBee.gameObject.SetRelativeSpriteLayer(_heightIndex * 5);
        CurrentBee = newBee;
    }

    private string MakePrefabName(int level)
    {
        return string.Format("Battle/Bee_{0}", level);
    }
}
