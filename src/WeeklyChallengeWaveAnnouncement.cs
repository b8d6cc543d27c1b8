/*
 * Plays the between-wave announcement as a coroutine that callers wait on. With showComplete, it
 * first shows the finished wave, its honey reward and a random compliment for Duration seconds.
 * Then, when a new checkpoint is reached for the first time, it shows a checkpoint panel and waits
 * until OnClick_Checkpoint hides it. Last, it shows the next wave's name for DurationNextWave.
 */
using UnityEngine;
using BriraVel;
using System.Collections;

public class WeeklyChallengeWaveAnnouncement : MonoBehaviour
{
	public GameObject Root;
	public tk2dTextMesh WaveName;
	public GameObject RewardRoot;
	public tk2dTextMesh Reward;
	public tk2dTextMesh Compliment;

	public GameObject CheckpointReachedRoot;
	public tk2dTextMesh CheckPointInfo;
	public tk2dTextMesh NextWaveName;
	private bool _checkpointActive;

	public float Duration;
	public float DurationNextWave;

	private void Awake()
	{
		Root.SetActive(false);
		CheckpointReachedRoot.SetActive(false);
		NextWaveName.gameObject.SetActive(false);
	}

	public IEnumerator Run(int waveIndex, int reward, bool showComplete)
	{
		if (showComplete)
		{
			Root.SetActive(true);
			WaveName.text = FormatWaveName(waveIndex);

			if (reward <= 0)
			{
				RewardRoot.gameObject.SetActive(false);
			}
			else
			{
				RewardRoot.gameObject.SetActive(true);
				Reward.text = "+" + reward;
			}

			// Compliment
			string complimentKey =  "compliment_" + Random.Range(0, 5);
			Compliment.text = Localizator.GetValueByKey(complimentKey);

			yield return new WaitForSeconds(Duration);
			Root.SetActive(false);
		}

        WeeklyChallengeData wcData = DataManager.GetWeeklyChallengeData();

		int nextCheckpointIndex = wcData.GetCheckpoint(waveIndex);
		// A checkpoint is crossed when this wave's checkpoint differs from the previous wave's. It
		// is shown only if saved progress has not yet reached this wave.
		bool isCheckPoint = wcData.GetCheckpoint(waveIndex - 1) != nextCheckpointIndex;

        if (isCheckPoint && WeeklyChallengeHelper.GetSavedCurrentWave() < waveIndex)
		{
			SetCheckPointText(waveIndex, nextCheckpointIndex);
			CheckpointReachedRoot.SetActive(true);
		}
		// Returns at once when the panel was never opened.
		while (CheckpointReachedRoot.activeSelf)
		{
			yield return null;
		}

		NextWaveName.gameObject.SetActive(true);
		// waveIndex + 1 turns the 0-based index into the shown number, so index 4 reads as level
		// 5.
		NextWaveName.text = FormatWaveName(waveIndex + 1);
		yield return new WaitForSeconds(DurationNextWave);
		NextWaveName.gameObject.SetActive(false);
	}

	public void OnClick_Checkpoint()
	{
		CheckpointReachedRoot.SetActive(false);
	}

	private string FormatWaveName(int waveIndex)
	{
		return string.Format("{0} {1}", Localizator.GetValueByKey("level", Localizator.FormattingStyle.UPPERCASE), waveIndex);
	}

	private void SetCheckPointText(int waveIndex, int checkPoint)
	{
		// The checkpoint index is shown 1-based.
		CheckPointInfo.text = Localizator.GetValueByKey("weekly_challenge_checkpoint_info", Localizator.FormattingStyle.NONE, checkPoint + 1);
	}
}
