/*
 * Closes the popup as soon as authentication succeeds while it is enabled. The handler
 * unsubscribes on its first call whatever the result, and OnDisable also unsubscribes, so a failed
 * attempt leaves the popup open.
 */
using UnityEngine;
using IQ;

public class FacebookMotivationalPopup : MonoBehaviour 
{
    private void OnEnable() 
    {
        BriraVel.IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent += Authenticated;
    }

    private void Authenticated(bool auth)
    {
        BriraVel.IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= Authenticated;
        if (auth)
        {
            PopUpGUIController.Instance.Close();
            return;
        }
    }

    private void OnDisable()
    {
        BriraVel.IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= Authenticated;
    }
}
