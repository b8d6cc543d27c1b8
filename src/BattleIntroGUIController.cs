/*
 * Drives the battle intro screen. On start it hides the weekly-challenge and remaining-time panels
 * and waits for GameController to finish initializing. A mouse release that does not involve a
 * tk2d UI item starts the battle setup.
 */
using System.Collections;
using BriraVel;
using UnityEngine;

public class BattleIntroGUIController : GUIControllerBase
{
    public GameObject WeeklyChallengeRoot;
    public tk2dTextMesh RankText;
    public tk2dTextMesh RecordText;
    public GameObject WCRemainingTimeRoot;
    public tk2dTextMesh WCRemainingTimeText;

    private IEnumerator Start()
    {
        WeeklyChallengeRoot.SetActive(false);
        WCRemainingTimeRoot.SetActive(false);
        while (!GameController.Instance.IsInitialized)
            yield return null;
    }

    private IEnumerator TimeUpdateRoutine()
    {
        var time = -1;
        while (true)
        {
            var newTime = IQLogic.GetInstance().IQF.authenticationModel.WeeklyResetIn;
            if (newTime != time)
            {
                time = newTime;
                WCRemainingTimeText.text = Localizator.FormatSecondsToTimeFormat(time, false);
            }
            yield return null;
        }
    }

    private void LateUpdate()
    {
        // A release while a tk2d UI item is pressed is left to that item and does not start setup.
        if (tk2dUIManager.Instance.PressedUIItem == null && Input.GetMouseButtonUp(0))
            GameController.Instance.StartSetup();
    }
}
