/*
 * Counts down the seconds to the weekly challenge reset in four text fields. It starts on Start
 * and restarts whenever authentication changes, because online and offline reset times come from
 * different sources.
 */
using BriraVel;
using UnityEngine;
using System.Collections;
using IQ;

public class WeeklyChallengeResetTimer : MonoBehaviour
{   
    public tk2dTextMesh Days;
    public tk2dTextMesh Hours;
    public tk2dTextMesh Minutes;
    public tk2dTextMesh Seconds;

    void Start()
    {
        Setup(WeeklyChallengeHelper.IsAuthenticated);
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent += Setup;
    }

    void OnDestroy()
    {
        IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= Setup;
    }

    /// <summary>
    /// The flag is ignored; the coroutine is restarted so it picks up the current time source.
    /// </summary>
    void Setup(bool authenticated)
    {
        StopAllCoroutines(); 
        StartCoroutine("ChallengeTimer");
    }

    IEnumerator ChallengeTimer()
    {
        Days.text = "0";
        Hours.text = "0";
        Minutes.text = "0";
        Seconds.text = "0";

        // Shows zeros and waits frame by frame until a positive time is available.
        var time = WeeklyChallengeHelper.GetWeeklyResetInLeftTime();
        while (time <= 0)
        {
            yield return 0;
            time = WeeklyChallengeHelper.GetWeeklyResetInLeftTime();
        }

        // From here the time is only decremented locally once per second, never read again.
        while (true)
        {
            var timeLeft = Localizator.ParseSecondsToTimeSegments(time);
            Days.text = timeLeft._1.ToString();
            Hours.text = timeLeft._2.ToString();
            Minutes.text = timeLeft._3.ToString();
            Seconds.text = timeLeft._4.ToString();

            time--;
            yield return new WaitForSeconds(1f);
        }
    }
}
