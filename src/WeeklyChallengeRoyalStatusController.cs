/*
 * Fills the king and queen popup, where a null player shows an invite card, and shows the own
 * user's city in upper case. On close it runs the stored callback before closing the popup.
 */
using System;
using BriraVel;
using UnityEngine;

public class WeeklyChallengeRoyalStatusController : MonoBehaviour
{
    public tk2dTextMesh Location;
    public RoyalStatusPlayerUI King;
    public RoyalStatusPlayerUI Queen;
    
    private Action _onCloseAction;

    public void Setup(IQ.Player king, IQ.Player queen, Action onCloseAction)
    {
        _onCloseAction = onCloseAction;
        King.Setup(king);
        Queen.Setup(queen);
        Location.text = IQLogic.GetInstance().IQF.playersModel.GetOwnUser().ParsedCity.ToUpper();
    }

    //BUTTON EVENT
    void OnClick_Close()
    {
        if (_onCloseAction != null)
            _onCloseAction();

        PopUpGUIController.Instance.Close();
    }
}
