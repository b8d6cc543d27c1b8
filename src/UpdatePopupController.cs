/*
 * Opens a store URL on click and reloads the game whenever the application regains focus while
 * this component is active.
 */
using UnityEngine;

public class UpdatePopupController : MonoBehaviour 
{
    public UpdatePopupController()
    {
    }

    private void OnClick_Update()
    {
        Application.OpenURL("market://details?id=com.RenveRa.BriraVel");
    }

    private void OnApplicationFocus(bool focused)
    {
        if (focused)
        {
            LoadingScreen.Instance.ReloadGame();
        }
    }
}
