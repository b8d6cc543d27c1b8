/*
 * Shows the weekly challenge checkpoint choices based on the saved current wave. It fills the info
 * text and, for the current and previous checkpoints, their one-based wave numbers and saved
 * scores. When the previous checkpoint is 0, the middle checkpoint object is hidden. The start
 * buttons hand off to the battle setup controller.
 */
using UnityEngine;

public class WeeklyChallengeWaveSelect : MonoBehaviour
{
    public tk2dTextMesh InfoText;

    [Space(10)]
    public tk2dTextMesh CurrentWaveNumber;
    public tk2dTextMesh CurrentScore;
    public tk2dTextMesh PreviousWaveNumber;
    public tk2dTextMesh PreviousScore;

    [Space(10)]
    public GameObject MiddleCheckpoint;

    private void Start()
    {
        WeeklyChallengeData wcData = BriraVel.DataManager.GetWeeklyChallengeData();
        int currentCP = wcData.GetCheckpoint(BriraVel.WeeklyChallengeHelper.GetSavedCurrentWave());
        int previousCP = wcData.GetPreviousCheckpoint(BriraVel.WeeklyChallengeHelper.GetSavedCurrentWave());

        if(previousCP == 0)
        {
            MiddleCheckpoint.SetActive(false);
        }

        InfoText.text = Localizator.GetValueByKey("weekly_challenge_wave_select_info", Localizator.FormattingStyle.NONE, (BriraVel.WeeklyChallengeHelper.GetSavedCurrentWave() + 1).ToString());

        CurrentWaveNumber.text = (currentCP + 1).ToString();
        // A checkpoint shows the score saved for the wave just before it; checkpoint 10 displays
        // wave 11 and the score saved for wave 9.
        CurrentScore.text = BriraVel.WeeklyChallengeHelper.GetSavedScoreForWave(currentCP - 1).ToString();

        PreviousWaveNumber.text = (previousCP + 1).ToString();
        PreviousScore.text = BriraVel.WeeklyChallengeHelper.GetSavedScoreForWave(previousCP - 1).ToString();
    }

    public void OnClick_StartGame()
    {
        BattleSetupGUIController.Instance.OnClick_StartGame();
    }

    public void OnClick_StartGame_CPPrevious()
    {
        BattleSetupGUIController.Instance.OnClick_StartGame_CPPrevious();
    }

    public void OnClick_StartGame_CPCurrent()
    {
        BattleSetupGUIController.Instance.OnClick_StartGame_CPCurrent();
    }
}
