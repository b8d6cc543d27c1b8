/*
 * Sets a bee's body, face and weapon sprites from its level. Below level 1 a single body sprite is
 * used and the face is hidden. Higher levels build sprite names from the level number. The weapon
 * sprite name comes from a BeeStats made for that level, and an empty name hides the weapon.
 */
using UnityEngine;

public class BeeSpriteController : MonoBehaviour
{
	public tk2dBaseSprite Body;
	public tk2dBaseSprite Face;
	public tk2dBaseSprite Weapon;
	public tk2dBaseSprite WeaponBarrel;

	public int BeeLevel { get; private set; }

	public void Setup(int beeLevel)
	{
		BeeLevel = beeLevel;

		if(BeeLevel < 1)
		{
			if(Body != null)
			{
				Body.SetSprite("bee_lvl_0");
			}

			if(Face != null)
			{
				Face.gameObject.SetActive(false);
			}
		}
		else
		{
			if(Face != null)
			{
				Face.gameObject.SetActive(true);
				// For example, level 2 gives the sprite "bee_lvl_2_head_look_forward".
				Face.SetSprite(string.Format("bee_lvl_{0}_head_{1}", BeeLevel, "look_forward"));
			}
			if(Body != null)
			{
				Body.SetSprite(string.Format("bee_lvl_{0}_body",BeeLevel));
			}
		}

		if(Weapon != null)
		{
			BeeStats stats = new BeeStats() { CurrentLevel = BeeLevel };
			string weaponSprite = stats.GetWeaponSpriteName(BeeLevel);

			if(string.IsNullOrEmpty(weaponSprite))
			{
				Weapon.gameObject.SetActive(false);
            }
			else
			{
				Weapon.gameObject.SetActive(true);
				Weapon.SetSprite(weaponSprite);
				// The barrel child is shown only when the weapon sprite name contains "minigun".
				WeaponBarrel.gameObject.SetActive(weaponSprite.Contains("minigun"));
			}
		}
	}
}
