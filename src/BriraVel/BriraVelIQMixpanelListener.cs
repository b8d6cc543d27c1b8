/*
 * Keeps one persistent component that forwards IQ backend events to Mixpanel. Errors and
 * disconnects become "error" events, and changes to the player's own user update the Mixpanel
 * people profile. Awake keeps the first instance across scene loads and destroys later copies
 * before they subscribe, and OnDestroy removes the handlers again. Both handlers send nothing when
 * running in the editor. The distinct ID lives in a static cache that is backed by PlayerPrefs.
 */
using IQ;
using mixpanel;
using UnityEngine;
using System;
using System.Text;
using NDF;

namespace BriraVel
{
	public class BriraVelIQMixpanelListener : MonoBehaviour
	{
		private const string MixPanelDistinctIDKey = "BRIRAVEL::MIXPANEL::DISTINCTID";
		
		private static BriraVelIQMixpanelListener _instance;
		private static string _distinctID;
		/// <summary>
		/// On first read the ID is loaded from PlayerPrefs, or a new GUID is made and stored, so
		/// the same ID is reused across runs. The setter replaces both the cache and the stored
		/// value.
		/// </summary>
		public static string DistinctID {
			get {
				if (string.IsNullOrEmpty (_distinctID)) {
					if (PlayerPrefs.HasKey (MixPanelDistinctIDKey)) {
						_distinctID = PlayerPrefs.GetString (MixPanelDistinctIDKey);
					}
					else {
						_distinctID = Guid.NewGuid ().ToString ();
						PlayerPrefs.SetString (MixPanelDistinctIDKey, _distinctID);
					}
				}
				return _distinctID;
			}
			set {
				_distinctID = value;
				PlayerPrefs.SetString (MixPanelDistinctIDKey, _distinctID);
			}
		}

		void Awake() {
			if (_instance == null) {
					NDF.Debug.Log ("BriraVelIQMixpanelListener instance is null. Assigning this component.", NDF.Debug.cat.ANALYTICS);
				_instance = this;
				// Unity keeps the component's GameObject alive across scene loads.
				DontDestroyOnLoad(this);
			}
			else if (_instance != this) {
					NDF.Debug.Log ("BriraVelIQMixpanelListener instance is NOT this one. Destroying this gameobject.", NDF.Debug.cat.ANALYTICS);
				// The return stops the duplicate from adding a second set of handlers.
				DestroyImmediate (gameObject);
				return;
			}
			IQLogic.GetInstance().IQF.playersModel.ChangedEvent += HandleChangedEvent;
			IQLogic.GetInstance().IQF.errorManager.ErrorEvent += HandleErrorEvent;
			IQLogic.GetInstance().IQF.authenticationModel.DisconnectedEvent += HandleDisconnectedEvent;
		}

		/// <summary>
		/// A disconnect is reported as an error with method "disconnected". The message text and
		/// the disconnected flag are not sent.
		/// </summary>
		void HandleDisconnectedEvent (int aCode, string aReason, string aMessage, bool disconnected)
		{
			HandleErrorEvent ("disconnected", aCode, aReason);
		}

		void HandleErrorEvent (string aMethod, int aErrorCode, string aErrorMessage)
		{
			if (Application.isEditor)
				return;
		
			mixpanel.Value error = new mixpanel.Value ();
			error ["method"] = aMethod;
			error ["error_code"] = aErrorCode;
			error ["error_message"] = aErrorMessage;
			mixpanel.Mixpanel.Track ("error", error);
		}

		void OnDestroy() {
			IQLogic.GetInstance().IQF.playersModel.ChangedEvent -= HandleChangedEvent;
			IQLogic.GetInstance().IQF.errorManager.ErrorEvent -= HandleErrorEvent;
			IQLogic.GetInstance().IQF.authenticationModel.DisconnectedEvent -= HandleDisconnectedEvent;
		}
		
		void HandleChangedEvent (PlayersModel.KeyType changedKey)
		{
			// Only updates to the player's own user record are sent. Changes to other players are
			// ignored.
			if (Application.isEditor || changedKey != PlayersModel.KeyType.ownUser)
				return;
		
			var player = IQLogic.GetInstance().IQF.playersModel.GetOwnUser ();
			if (player == null)
				return;
		
			// Identify runs before the people properties are set so that they attach to the
			// profile for the stored distinct ID.
			Mixpanel.Identify (DistinctID);
			Mixpanel.people.FirstName = player.firstName;
			Mixpanel.people.LastName = player.lastName;
			Mixpanel.people.Email = player.email;
			Mixpanel.people.Set ("$username", (mixpanel.Value)player.id);
			Mixpanel.people.Set ("gender", (mixpanel.Value)player.gender);
			Mixpanel.people.Set ("age", (mixpanel.Value)player.age);
			Mixpanel.people.Set ("age", (mixpanel.Value)player.age);
			// The scores are cast to float before they are wrapped in mixpanel.Value.
			Mixpanel.people.Set ("score", (mixpanel.Value)(float)player.Score);
			Mixpanel.people.Set ("last_week_score", (mixpanel.Value)(float)player.lastRoundScore);
			Mixpanel.people.Set ("all_time_score", (mixpanel.Value)(float)player.alltimescore);
			Mixpanel.people.Set ("platform", IQ.Config.ENV);
			Mixpanel.people.Set ("$created", player.created);
			SendDeviceToken ();

			// Each tier flag is set only when it is true, so a false value never clears a flag set
			// earlier.
			if(player.minnow)
				Mixpanel.people.Set("minnow", (mixpanel.Value)true);
			if(player.dolphin)
				Mixpanel.people.Set("dolphin", (mixpanel.Value)true);
			if(player.whale)
				Mixpanel.people.Set("whale", (mixpanel.Value)true);
			
			// Sends the queued profile updates now instead of waiting for the next automatic
			// flush.
			Mixpanel.FlushQueue ();
		}
		
		void SendDeviceToken ()
		{
		}

	}
}
