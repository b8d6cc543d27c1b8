/*
 * Shows one king or queen card: the name, the score and a profile picture fetched asynchronously,
 * or an invite panel when the slot is empty. The prefab's own texture is cached on the first Setup
 * and restored on disable, so a reused card does not keep another player's picture.
 */
using BriraVel;
using UnityEngine;

public class RoyalStatusPlayerUI : MonoBehaviour {

    public tk2dTextMesh Name;
    public tk2dTextMesh Score;
    public tk2dSpriteFromTexture Picture;
    public GameObject Invite;

    public GameObject Root;
    private Texture _originalTexture;

    /// <summary>
    /// Restores the cached default picture; SetPicture ignores it if nothing has been cached yet.
    /// </summary>
    private void OnDisable()
    {
        SetPicture((Texture2D) _originalTexture);        
    }

    public void Setup(IQ.Player player)
    {
        // Cache the original texture, since we're gonna reuse the object
        if (_originalTexture == null)
            _originalTexture = Picture.texture;

        // A null player shows the invite instead of Root; a player shows Root instead of the invite.
        if (player == null)
        {
            Invite.SetActive(true);
            Root.SetActive(false);
        }
        else
        {
            LoadPicture(player);

            Name.text = player.FullName;
            Score.text = player.Score.ToString();
            Root.SetActive(true);
            Invite.SetActive(false);
        }
    }

    private void LoadPicture(IQ.Player player)
    {
        if (player == null)
            return;

        // The cache calls back with a 320x320 texture or null, and the assignment is queued onto
        // the main thread through Loom with a 0.05 delay.
        ProfilePictureCache.Instance.LoadProfilePictureToTexture(player, (texture) =>
        {
            if (texture == null)
            {
                Debug.Log("Picture for " + player.FullName + "couldn't be fetched");
                return;
            }

            Loom.QueueOnMainThread(() =>
            {
                SetPicture(texture);
            }, 0.05f);

        }, new Vector2(320, 320));
    }

    /// <summary>
    /// Rebuilds the sprite so the new texture shows; a null texture or a missing sprite leaves the
    /// current picture.
    /// </summary>
    private void SetPicture(Texture2D texture)
    {
        if (texture == null || Picture == null)
            return;

        Picture.texture = texture;
        Picture.ForceBuild();
    }
}
