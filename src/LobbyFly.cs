/*
 * Plays a short hit reaction on a lobby fly when it is clicked: a damage sprite and a sound, then
 * the normal sprite again after 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class LobbyFly : MonoBehaviour
{
    public tk2dSprite FlySprite;
    public string FlySpriteName;

    [SoundGroup]
    public string HitSound;

    private void OnClick_Hurt()
    {
        
        // Stopping by name first restarts the flash on rapid clicks instead of stacking
        // coroutines.
        StopCoroutine("LobbyFlyHit");
        StartCoroutine("LobbyFlyHit");
    }    

    private IEnumerator LobbyFlyHit()
    {
        FlySprite.SetSprite(FlySpriteName + "_damage");
        MasterAudio.PlaySound(HitSound);
        yield return new WaitForSeconds(0.3f);
        FlySprite.SetSprite(FlySpriteName);
    }
}
