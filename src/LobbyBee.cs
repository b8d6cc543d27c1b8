/*
 * Lets the player poke the lobby bee: its face switches to an excited head for the current level,
 * a poke sound sized by level plays, and after 0.3 s the forward-looking head returns unless the
 * bee's level changed meanwhile.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class LobbyBee : MonoBehaviour 
{
    public BeeSpriteController Bee;
	public tk2dBaseSprite BeeFace;
	private void OnClick_Poke()
	{
		// Stopping first restarts the 0.3 s timer on rapid pokes instead of running several
		// coroutines.
		StopCoroutine("PokeBee");
		StartCoroutine("PokeBee");
	}

	private IEnumerator PokeBee()
	{
        int beeLevel = Bee.BeeLevel;
		BeeFace.SetSprite(string.Format("bee_lvl_{0}_head_{1}", beeLevel, "beemania"));
        MasterAudio.PlaySound(GetPokeSound(beeLevel));
		yield return new WaitForSeconds(0.3f);
        if (Bee.BeeLevel == beeLevel)
        {
            BeeFace.SetSprite(string.Format("bee_lvl_{0}_head_{1}", beeLevel, "look_forward"));
        }
	}

    private string GetPokeSound(int beeLevel)
    {
        // Levels up to 2 give the small sound, 3 and 4 the medium one, 5 and above the large one.
        if (beeLevel <= 2)
            return "small_poke";
        else if (beeLevel <= 4)
            return "medium_poke";
        else
            return "large_poke";
    }
}
