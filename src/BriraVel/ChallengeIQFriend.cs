/*
 * Shows one friend's name, profile picture and country flag, and sends that friend a Facebook
 * challenge request on click. Setup stores the friend for the click handler. The picture loads
 * through ProfilePictureCache and is applied on the main thread through Loom. After a successful
 * request, a reward popup opens if the weekly challenge reward is nonzero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IQ;
using Facebook.Unity;
using NDF;

namespace BriraVel
{
	public class ChallengeIQFriend : MonoBehaviour
	{
		public tk2dTextMesh Name;
		public tk2dSpriteFromTexture Picture;
		public tk2dBaseSprite Nationality;

		private Player _friend;

		public void Setup(Player friend){
			// With null input, only a warning is logged; the stored friend and the display keep
			// their earlier state.
			if (friend == null) {
				NDF.Debug.LogWarning("Tried to setup ChallengeIQFriend with null data");
				return;
			}
			_friend = friend;
			Name.text = friend.firstName;
			SetIQPlayerPicture(friend);
			SetFlag(friend.countryid);
		}

		private void SetIQPlayerPicture(IQ.Player player) {
			if (player == null) {
				return;
			}
			// A 320 by 320 picture is requested. The texture is applied through Loom's main-thread
			// queue with a 0.05 delay, so the sprite is changed only on the main thread.
			ProfilePictureCache.Instance.LoadProfilePictureToTexture(player, new Action<Texture2D>(texture => {
				if (texture == null) {
					UnityEngine.Debug.Log("Picture for " + player.FullName + "couldn't be fetched");
				} else {
					Loom.QueueOnMainThread(() => {
						SetPicture(texture);
					}, 0.05f);
				}
			}), new Vector2(320, 320));
		}

		private void SetPicture(Texture2D texture) {
			if (Picture != null && texture != null) {
				Picture.texture = texture;
				// The sprite is rebuilt so that the new texture shows.
				Picture.ForceBuild();
			}
		}

		private void SetFlag(string countryID) {
			if (Nationality != null) {
				// The flag sprite is named by the lowercased country id, so "DE" becomes "de".
				Nationality.SetSprite(countryID.ToLower());
			}
		}

		public void OnClick_ChallengeIQFriend(){
			if(_friend == null){
				NDF.Debug.LogWarning("Tried to challenge IQ friend, but _friend is not assigned!", NDF.Debug.cat.WEEKLY_CHALLENGE);
				return;
			}
			// The request goes only to the friend's foreignID as the single recipient.
			IQLogic.GetInstance().IQF.facebookManager.ApprequestByContext("CHALLENGE", (result) => {
				// The slot hides itself once the request finishes, whatever the outcome.
				gameObject.SetActive(false);
				if(result.Cancelled){
					NDF.Debug.Log("ChallengeIQFriend :: Cancelled", NDF.Debug.cat.WEEKLY_CHALLENGE);
				}
				else if(!string.IsNullOrEmpty(result.Error)){
					NDF.Debug.Log("ChallengeIQFriend :: Error - " + result.Error, NDF.Debug.cat.WEEKLY_CHALLENGE);
				}
				else if(_friend != null){
					NDF.Debug.Log("ChallengeIQFriend :: Succeeded - Sent to " + _friend.id);
					// The popup is found among the ContentRoot children and given the same friend.
					if(DataManager.GetWeeklyChallengeData().FacebookChallengeReward != 0){
						PopUpGUIController.Instance.Open("facebook_challenge_reward");
						PopUpGUIController.Instance.ContentRoot.GetComponentInChildren<FBChallengePopup>().Setup(_friend);
					}
				}
				else{
					NDF.Debug.Log("ChallengeIQFriend :: Error - Friend is null", NDF.Debug.cat.WEEKLY_CHALLENGE);
				}
			}, new List<string>{_friend.foreignID.ToString()});
		}

	}

}
