/*
 * Starts an IQ connection from the end screen when the connection checker reports online, and
 * opens the no-internet popup otherwise. A flag stops repeated clicks from starting more
 * connections. The authentication event clears it only on failure, so after a successful login
 * further clicks do nothing. The handler is subscribed on enable and removed on disable.
 */
using UnityEngine;
using BriraVel;
using IQ;

[RequireComponent(typeof(tk2dUIItem))]
public class EndScreenFacebookButton : MonoBehaviour
{
    private bool _clickDisabled = false;

    private void OnEnable()
    {
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
    }

    private void OnDisable()
    {
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= HandleAuthenticatedEvent;
    }

    private void OnClick_Facebook()
    {
        Debug.Log("IQ CONNECTION: " + IQ.ConnectionChecker.Instance.IsConnected);
        if (ConnectionChecker.Instance.IsConnected == false)
        {
            PopUpGUIController.Instance.Open("no_internet");
        }
        else if (!_clickDisabled)
        {
            _clickDisabled = true;
            IQLogic.GetInstance().Connect();
        }
    }

    private void HandleAuthenticatedEvent(bool authenticated)
    {
        if (authenticated == false)
        {
            _clickDisabled = false;
        }
    }
}
