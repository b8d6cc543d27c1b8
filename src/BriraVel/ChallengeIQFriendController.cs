/*
 * Fills a fixed row of friend slots from the IQ friend score list. The panel is hidden when the
 * user is not authenticated or the list does not qualify. Start loads 10 friend scores and
 * subscribes. Each later FRIEND score change reloads 100 scores.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using IQ;

namespace BriraVel
{
	public class ChallengeIQFriendController : MonoBehaviour
	{
		public ChallengeIQFriend[] Friends;

		void Awake(){
			foreach (var friend in Friends)
				friend.Setup(null);
		}

		void Start()
		{
			if(WeeklyChallengeHelper.IsAuthenticated){
				Setup(IQLogic.GetInstance().IQF.scoreModel.GetFriendScores(10));
				IQLogic.GetInstance().IQF.scoreModel.ChangedEvent += ScoresUpdated;
			}
			else{
				gameObject.SetActive(false);
			}
		}

		void OnDestroy(){
			IQLogic.GetInstance().IQF.scoreModel.ChangedEvent -= ScoresUpdated;
		}

		void ScoresUpdated(ScoreModel.ScoreType score) {
			if (score == ScoreModel.ScoreType.FRIEND) {
				Setup(IQLogic.GetInstance().IQF.scoreModel.GetFriendScores(100));
			}
		}

		public void Setup(IList<Player> friends){
			Player self = IQLogic.GetInstance().IQF.playersModel.GetOwnUser();
			// Removes the user's own entry so that only other players fill the slots. This changes
			// the list passed in.
			if(friends.Contains(self))
				friends.Remove(self);

			// Hides the panel when there are fewer friends than slots, or when the second-to-last
			// entry scores above the user.
			if(friends.Count < Friends.Length || friends[friends.Count - 2].IntScore > self.IntScore){
				gameObject.SetActive(false);
				return;
			}
			// Shows the panel again when a later update brings enough friends.
			gameObject.SetActive(true);
			for(int i = 0; i < Friends.Length; i++){
				// Slot i takes the i-th entry from the end of the list. With 5 friends, slot 0
				// gets index 4 and slot 1 gets index 3.
				Friends[i].Setup(friends[friends.Count - (1 + i)]);
			}
		}

	}

}
