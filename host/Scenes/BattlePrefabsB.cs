// What the battle's HUD adds to the bee prefabs: the ammo and ability bars each bee carries.
using UnityEngine;

public static class BattlePrefabsB
{
	public static void RegisterAll()
	{
		for (int level = 2; level <= 6; level++)
		{
			var bee = (GameObject)Resources.Load("Battle/Bee_" + level);
			EngineHost.MakeAsset(() =>
			{
				var b = bee.GetComponent<BeeController>();
				b.AmmoBar = Build.Child<BeeAmmoBarController>(bee, "AmmoBar", a => a.ReloadColor = Color.red);
				b.AmmoBar.transform.localPosition = new Vector3(-0.6f, 0, 0);
				b.AbilityBar = Build.Child<BeeAbilityBarController>(bee, "AbilityBar");
				b.AbilityBar.transform.localPosition = new Vector3(0.6f, 0, 0);
				return bee;
			});
		}
	}
}
