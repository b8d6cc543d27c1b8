/*
 * Renders one day tile of the consecutive-login reward row from its day number, the player's
 * current streak and the reward amount.
 */
using UnityEngine;
using BriraVel;

public class DailyRewardDisplay : MonoBehaviour
{
    [Space(10)]
    public tk2dSprite Background;
    public tk2dSprite StarIcon;
    public GameObject HappyHalo;

    [Space(10)]
    public tk2dTextMesh DayNumber;
    public tk2dSprite DayPlate;


    [Space(10)]
    public tk2dTextMesh RewardAmount;

    /// <summary>
    /// Past days are filled and half transparent, today is filled and golden with the halo, and
    /// future days keep the base star; for example, day 3 of a 5-day streak is filled at alpha 0.5.
    /// </summary>
    public void Setup(int day, int currentConsecutiveDays, int rewardAmount)
    {
        DayNumber.text = day.ToString();
        StarIcon.SetSprite(day <= currentConsecutiveDays ? "star_0" : "reward_star_base");
        Background.SetColor(Background.color.CopyColor(a: day < currentConsecutiveDays ? 0.5f : 1f));

        if (day == currentConsecutiveDays)
        {
            Background.SetSprite("board_golden");
            DayPlate.SetSprite("plate_element_golden");
            HappyHalo.SetActive(true);
        }

        // Produces text such as x50.
        RewardAmount.text = string.Format("x" + rewardAmount, "");
    }
}
