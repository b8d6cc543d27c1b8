using UnityEngine;
using BriraVel;

/// <summary>
/// The "disconnect_confirm" popup opened from the settings: confirming signs out of Facebook and
/// the game's server; cancelling only closes it.
/// </summary>
public class DisconnectConfirmPopup : MonoBehaviour
{
	public void OnClick_Confirm()
	{
		IQLogic.GetInstance().Disconnect();
		PopUpGUIController.Instance.Close();
	}

	public void OnClick_Cancel()
	{
		PopUpGUIController.Instance.Close();
	}
}
