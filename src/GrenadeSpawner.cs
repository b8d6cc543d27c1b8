/*
 * Makes a fly throw pooled grenades at intervals. Each enable starts a routine that waits one
 * FireRate, then spawns a grenade at the fly's position every FireRate for as long as its health
 * reports it alive.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(FlyBase))]
public class GrenadeSpawner : MonoBehaviour {
    private FlyBase _flyBase;

    public Vector2 VelXRange;
    public Vector2 VelYRange;

    private void Awake() {
        _flyBase = GetComponent<FlyBase>();
    }

    private void OnEnable() {
        StartCoroutine(GrenadeRoutine());
    }

    private IEnumerator GrenadeRoutine() {
        yield return new WaitForSeconds(_flyBase.Data.FireRate);

        while (_flyBase.Health.IsAlive) {
            ProjectileGrenade grenade = PoolingSystem.Instance.Get<ProjectileGrenade>(
                "Enemies/Projectiles/Grenade",
                _flyBase.Transform.transform.position);

            // Only horizontal speed scales with DifficultyModifier, and the vertical range is used
            // as is; for example, a range of 2..4 at modifier 1.5 gives 3..6.
            float velX = Random.Range(VelXRange.x, VelXRange.y) * _flyBase.DifficultyModifier;
            float velY = Random.Range(VelYRange.x, VelYRange.y);
            grenade.Setup(new Vector2(velX, velY), _flyBase.Data.SecondaryDamage);

            yield return new WaitForSeconds(_flyBase.Data.FireRate);
        }
    }
}
