/*
 * Keeps a single hidden, scene-persistent component that polls the API host's crossdomain.xml over
 * WWW to track whether the network is reachable. It raises the static ConnectionChangedEvent when
 * that state flips. Instance lazily creates the GameObject and seeds IsConnected from Unity's
 * reachability flag. Unity then runs Start, which loops forever: check, then wait 20 seconds when
 * connected or 1 second when not. Each check shares the www field with its timeout coroutine, and
 * whichever finishes first clears it, so only one request is pending at a time.
 */
using NDF;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = NDF.Debug;

namespace IQ {
    public class ConnectionChecker : MonoBehaviour {
        public delegate void ConnectionChangedDelegate(bool isConnected);

        public static event ConnectionChangedDelegate ConnectionChangedEvent;

        /// <summary>
        /// The pending request, where null means no check is in flight. Both
        /// CheckConnectionCoroutine and WWWTimeout test and clear it, which is how each learns that
        /// the other already handled the outcome.
        /// </summary>
        private WWW www; 

        private const int TIMEOUT = 5; // in seconds
        private const int INTERVAL = 20; // in seconds
        /// <summary>
        /// Failures tolerated while connected: the state becomes disconnected only when
        /// failedConnects exceeds 2, i.e. on the third failure since the last success.
        /// </summary>
        private const int RETRY_ON_DISCONNECT = 2;

        private bool _isConnected;
        public bool IsConnected { 
            get { return _isConnected; } 
            private set {
                _isConnected = value;
            }
        }

        static string URL;
        static ConnectionChecker _instance;

        private int failedConnects = 0;

        /// <summary>
        /// Reading Instance here creates the checker on first use, which in turn lets Unity start
        /// its polling loop.
        /// </summary>
        public static void OnLoad() {
            if(Instance == null) {
                Debug.LogWarning( "Could not initialize Connection Checker", Debug.cat.NETWORK );
                return;
            } else {
                Debug.LogFormat( "Initialized Connection Checker (GameObject: {0})", Debug.cat.NETWORK, _instance.name );
            }
        }

        public static ConnectionChecker Instance {
            get {
                if(_instance == null) {
                    URL = string.Format("{0}://{1}/{2}", 
                        Config.PROTOCOL, 
                        Config.APIDOMAIN, 
                        @"/crossdomain.xml");
                    // The name comes from the declaring type, giving "_ConnectionChecker".
                    // DontSave and DontDestroyOnLoad keep the object out of saved scenes and alive
                    // across scene loads.
                    GameObject go = new GameObject(string.Format("_{0}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name));
                    go.hideFlags = HideFlags.DontSave;
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<ConnectionChecker>();
                    DontDestroyOnLoad(_instance);
                    _instance._isConnected = Application.internetReachability != NetworkReachability.NotReachable;
                }

                return _instance;
            }
        }

        /// <summary>
        /// Yielding the nested coroutine makes each wait start only after a check, including its
        /// failure handling, has finished.
        /// </summary>
        IEnumerator Start() {
            ConnectionChangedEvent += HandleConnectionChangedEvent;

			Debug.LogFormat( "[ConnectionChecker] Starting internet connection checks to {0}", NDF.Debug.cat.NETWORK, URL );

            while(true) {
                yield return StartCoroutine(CheckConnectionCoroutine());
                if(_isConnected) {
                    yield return new WaitForSeconds(INTERVAL);
                } else {
                    yield return new WaitForSeconds(1);
                }
            }

        }

        public void CheckConnection() {
            StartCoroutine(CheckConnectionCoroutine());
        }

        void HandleConnectionChangedEvent(bool isConnected) {
			Debug.LogWarningFormat( "[ConnectionChecker] Network state changed to {0}", NDF.Debug.cat.NETWORK, isConnected ? "connected" : "disconnected" );
        }

        IEnumerator CheckConnectionCoroutine() {
            // A check already in flight makes this one return with no effect, e.g. a
            // CheckConnection call made while the loop's check is still pending.
            if(www != null) {
                Debug.LogWarning( "Pending network check already active. Skipping this check.", Debug.cat.NETWORK );
                yield break;
            }
            www = new WWW(URL);
            // request keeps this check's own WWW, so after the yield the code can tell whether www
            // still refers to it or was cleared by the timeout or replaced by a later check.
            WWW request = www;
            var wwwTimeoutCoroutine = WWWTimeout(TIMEOUT);
            StartCoroutine(wwwTimeoutCoroutine);
            yield return www;
            // Success resets the failure count and stops the timeout. The event fires only on a
            // change from disconnected to connected.
            if(www == request && www.isDone && www.error == null) {
                failedConnects = 0;
                www = null;
                StopCoroutine(wwwTimeoutCoroutine);
                if(!_isConnected) {
                    _isConnected = true; 
                    if(ConnectionChangedEvent != null) ConnectionChangedEvent(_isConnected);
                }
            } else if(www == request) { // is not timeout, nor a later check's request
                www.Dispose();
                www = null;
                StopCoroutine(wwwTimeoutCoroutine);
                FailedCheck();
            }
        }

        /// <summary>
        /// When the timeout elapses and www is still set, the request never finished: it is
        /// disposed and counted as a failure. Clearing www makes the check coroutine take neither
        /// branch if it resumes afterwards.
        /// </summary>
        IEnumerator WWWTimeout(float aSeconds) {
            yield return new WaitForSeconds(aSeconds);
            if(www != null) {
                Debug.Log("[ConnectionChecker]: Timeout waiting for WWW to finish. Considering this as network failure.");
                www.Dispose();
                www = null;
                FailedCheck();
            }
        }

        /// <summary>
        /// While connected, failures 1 and 2 each start an immediate recheck, and failure 3 marks
        /// the state disconnected and fires the event. While disconnected, failures only accumulate
        /// and the 1-second loop keeps polling.
        /// </summary>
        private void FailedCheck() {
            failedConnects++;
            if(_isConnected && failedConnects > RETRY_ON_DISCONNECT) {
                _isConnected = false;
                if(ConnectionChangedEvent != null) ConnectionChangedEvent(_isConnected);
            } else if(_isConnected) {
                CheckConnection();
            }
        }
    }
}
