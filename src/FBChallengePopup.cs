/*
 * Shows a challenged player's name, profile picture and the challenge reward, and grants that
 * reward on click. The picture's first texture is remembered on the first Setup and put back on
 * disable, so a reused popup starts from that default image. The challengee's picture loads
 * through a cache callback and is applied on the main thread.
 */
using UnityEngine;
using IQ;

using BriraVel;

public class FBChallengePopup : MonoBehaviour
{
    public tk2dTextMesh RewardAmount;

    public tk2dTextMesh Name;
    public tk2dSpriteFromTexture Picture;

    Texture _originalTexture;

    private void OnDisable()
    {
        SetPicture((Texture2D)_originalTexture);
    }

    public void Setup(IQ.Player challengee)
    {
        if (_originalTexture == null)
        {
            _originalTexture = Picture.texture;
        }

        Name.text = challengee.FullName;
        SetChallengeePicture(challengee);

        RewardAmount.text = BriraVel.DataManager.GetWeeklyChallengeData().FacebookChallengeReward.ToString();
    }

    private void OnClick_RewardAndClose()
    {
        // The reward is read again from the data at click time, and the profile is saved before
        // the popup closes.
        Profile.GetInventory().AddCurrency(BriraVel.DataManager.GetWeeklyChallengeData().FacebookChallengeReward);
        Profile.GetInstance().SaveProfile(false, false, true, false);
        PopUpGUIController.Instance.Close();
    }

    private void SetChallengeePicture(IQ.Player player)
    {
        if (player == null) return;

        ProfilePictureCache.Instance.LoadProfilePictureToTexture(player, (texture) =>
        {
            if (texture == null)
            {
                Debug.Log("Picture for " + player.FullName + "couldn't be fetched");
                return;
            }

            Loom.QueueOnMainThread(() => SetPicture(texture), 0.05f);
        }, new Vector2(320, 320), false);
    }

    private void SetPicture(Texture2D texture)
    {
        // Does nothing if the sprite is gone or no texture was remembered, for example when
        // OnDisable runs before any Setup.
        if (Picture != null && texture != null)
        {
            Picture.texture = texture;
            Picture.ForceBuild();
        }
    }
}
