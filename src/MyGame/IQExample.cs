/*
 * Runs a demo of the IQ and VELRATO client from Unity lifecycle callbacks. Awake sets config and
 * initializes Loom, and Start builds the HTTP and AServ fronts, installs the custom action
 * controller and initializes Facebook. The Facebook ready callback then authenticates over HTTP.
 * After that, Update maps single key presses to test actions such as purchases, player pictures,
 * feed posts and time requests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Facebook.Unity;
using VELRATO;
using VELRATO.JSON;
using IQ;
using IQ.JSON;
using UnityEngine.UI;

namespace MyGame
{
	public class IQExample : MonoBehaviour
	{
		ServerIO _server;
		IQFrontAServ IQAserv;
		IQFrontHTTP IQHTTP;
		public GameObject faceSprite;
		public Image centerImage;

		/// <summary>
		/// Awake runs before Start, so config values and Loom are ready before any front is
		/// created.
		/// </summary>
		void Awake ()
		{
			Config.APP_ID = "YOURAPPIDHERE";
			Config.BUNDLE_PREFIX = "com.cyvator.briravel.";

			Loom.Initialize ();
		}

		void Start ()
		{
			IQHTTP = new IQFrontHTTP ();
			IQAserv = new IQFrontAServ ();
			// The controller is given the same AServ front it is installed on.
			IQAserv.SetActionController (new CustomAServActionController (IQAserv));

			Debug.Log ("Starting game");

			Debug.Log (("Config game: " + Config.GAME_NAME));

			// Authentication waits for the Facebook init callback and does not run here.
			IQHTTP.facebookManager.Init (Config.APP_ID, HandleInitReady);
		}



		void HandleInitReady ()
		{
			Debug.Log ("Facebook Init ready");

			IQHTTP.authenticationManager.Authenticate (false, null);
		}

		void HandleAuthenticatedEvent ()
		{
			StartCoroutine (WaitAndPrint ());
		}

		IEnumerator WaitAndPrint ()
		{
			yield return new WaitForSeconds (3);
			Debug.Log ("We have authenticated.. still here");
		}

		void Update ()
		{
			// Because this is an else-if chain, at most one action runs per frame and the first
			// matching key wins.
			if (Input.GetKeyDown (KeyCode.P)) {
				var bundle = IQAserv.bundleModel.GetBundle ("chips_s_a");
				IQAserv.productManager.PurchaseProduct (bundle);

			} else if (Input.GetKeyDown (KeyCode.A)) {
				var message = new IQPurchaseRequest ();
				message.payment_id = "0";

				var request = new IQSingleMessage ("purchase", message);

				IQAserv.MakeRequest (request);
			} else if (Input.GetKeyDown (KeyCode.F)) {
				// This needs at least one current player: with an empty dictionary, Next(0)
				// returns 0 and indexing the empty key list throws.
				var key = IQAserv.playersModel.playersCurrent.Keys.ToList () [new System.Random ().Next (IQAserv.playersModel.playersCurrent.Count)];
				var player = IQAserv.playersModel.playersCurrent [key];
				Debug.Log ("Random player: " + player.firstName);
				ProfilePictureCache.Instance.LoadProfilePictureToImage (player, faceSprite.GetComponent<Image> ());
			} else if (Input.GetKeyDown (KeyCode.G)) {
				IQAserv.facebookManager.PublishFeed ("ACHIEVEMENT_ALLIN_1", null);
			} else if (Input.GetKeyDown (KeyCode.B)) {
				IQAserv.authenticationManager.Authenticate ();
			} else if (Input.GetKeyDown (KeyCode.R)) {
			} else if (Input.GetKeyDown (KeyCode.T)) {
				Debug.Log (IQHTTP.timeModel.UnixTime);
				IQHTTP.GetController<IQTimeController> ().Time ();
			} 
		}

		void HandlePurchaseFailedEvent (string aError, string aSource)
		{
			Debug.LogWarning ("Purchase failed: " + aError);
		}

		void HandlePurchaseSuccessEvent (Bundle aBundle, string aSource)
		{
			Debug.Log ("Purchase success");
			Debug.Log ("Bundle: " + aBundle.title + " (" + aBundle.description + ")");
		}

		void OnDestroy ()
		{
		}
	}

}
