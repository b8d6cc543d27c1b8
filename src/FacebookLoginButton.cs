using UnityEngine;
using System.Collections;

using BriraVel;

[RequireComponent(typeof(tk2dUIItem))]
public class FacebookLoginButton : MonoBehaviour
{
    bool _clickDisabled;
    
    // Component Related
    // ------------------------------------------------------------------------
    private void Awake()
    {
        this.GetComponent<tk2dUIItem>().OnClick += OnClick_Facebook;
        // Subscribing in Awake catches later sign-ins; the direct call below applies the current
        // state at once, so an already signed-in player never sees the button.
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent += Authenticated;
        Authenticated(IQLogic.GetInstance().IQF.authenticationModel.Authenticated);
    }
    
    /// <summary>
    /// Unsubscribe so the model keeps no reference to a destroyed button.
    /// </summary>
    private void OnDestroy() {
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= Authenticated;
    }
    
    /// <summary>
    /// Runs on every authentication change and once from Awake; the 'connected' analytics event is
    /// sent each time the player is authenticated (IQLogic.Disconnect sends 'disconnected').
    /// </summary>
    private void Authenticated(bool authenticated) {
        if (authenticated)
            AnalyticsWrapper.Custom("FacebookConnectionEvent", false,
                AnalyticsWrapper.Param("new_user", IQLogic.GetInstance().IQF.authenticationModel.Created ? "true" : "false"),
                AnalyticsWrapper.Param("status", "connected")
            );
        // The button hides once signed in and shows again on sign-out; the click lock is cleared
        // either way.
        this.gameObject.SetActive(!authenticated);
        _clickDisabled = false;
    }
    
    
    // Helpers
    // ------------------------------------------------------------------------
    private void OnClick_Facebook()
    {       
        // Check internet connection
        if (!IQ.ConnectionChecker.Instance.IsConnected)
        {
            PopUpGUIController.Instance.Open("no_internet");
            return;
        }
            
        // Check for input
        if (_clickDisabled)
            return; 

        // Close the pop up
        PopUpGUIController.Instance.Close(false);           
        
        // Start logic on next frame
        StartCoroutine(FacebookLoginRoutine());

        // Mark the motivation popup seen
        WeeklyChallengeHelper.FirstFBMotivationalShown = true;
    }
    
    /// <summary>
    /// Clicks are ignored for two seconds after a connect starts, so repeated taps don't start
    /// several logins.
    /// </summary>
    IEnumerator FacebookLoginRoutine() 
    {
        // Ignore input
        _clickDisabled = true;
        
        // Do login
        BriraVel.IQLogic.GetInstance().Connect(); 
        
        // Wait before we allow switching
        yield return new WaitForSeconds(2.0f);
        
        // Permit input
        _clickDisabled = false;
    }
}
