/*
 * Bottom bar of the weekly challenge, showing the score, the current wave against the next
 * checkpoint wave, and a fill bar. Update rewrites the score text only when the score changes. The
 * bar animates only upward, toward a target set by SetupProgress. The score text pulses whenever a
 * combo expires.
 */
using System;
using BriraVel;
using UnityEngine;

public class WeeklyChallengeBottomBar : MonoBehaviour
{
	public tk2dClippedSprite BarFillerSprite;
	public Transform BarStart;
	public Transform BarEnd;
	public tk2dTextMesh ScoreText;
	public tk2dTextMesh WaveText;
	public string TickWavePrefab;
    public float TickWaveOffset;

	private float _currentProgress;
	private float _targetProgress;
	private float _barSmootVelocity;
	public float BarSmoothTime;

	private bool _noMoreCheckpoints;
	/// <summary>
	/// -1 never matches a real score, so the first Update always writes the text.
	/// </summary>
	private int _prevScore = -1;

	/// <summary>
	/// Wave numbers are shown 1-based with a yellow-colored slash; for example, wave index 4 with
	/// checkpoint index 9 reads "5/10". "/--" appears once no checkpoint remains, and after
	/// _noMoreCheckpoints is set it is never cleared.
	/// </summary>
	public void Setup(int waveIndex, bool playEffect)
	{
		WeeklyChallengeData wcData = DataManager.GetWeeklyChallengeData();
		int savedLevel = WeeklyChallengeHelper.GetSavedCurrentWave();
		int nextCheckpointIndex = wcData.GetNextCheckpoint(savedLevel)._2;
		Tuple<int,int> lastCheckpoint = wcData.GetNextCheckpoint(wcData.Waves.Length);

        // Saved progress at or past the checkpoint looked up for the last wave means there are no
        // further checkpoints to show.
        if (savedLevel >= lastCheckpoint._2)
		{
			_noMoreCheckpoints = true;
		}
		if (!_noMoreCheckpoints)
		{
			// When this wave is the saved next checkpoint, the display moves on to the checkpoint
			// after it, unless both lookups give this same wave.
			if (nextCheckpointIndex == waveIndex && waveIndex != wcData.GetNextCheckpoint(savedLevel + 1)._2)
			{
				nextCheckpointIndex = wcData.GetNextCheckpoint(savedLevel + 1)._2;
				WaveText.text = (waveIndex + 1).ToString() + Localizator.Colors["yellow"] + "/" + (nextCheckpointIndex + 1);
			}
			else if (waveIndex != wcData.GetNextCheckpoint(savedLevel + 1)._2)
			{
				WaveText.text = (waveIndex + 1).ToString() + Localizator.Colors["yellow"] + "/" + (nextCheckpointIndex + 1);
			}
			else
			{
				// This wave is itself the checkpoint after savedLevel + 1, so no further target is
				// shown.
				_noMoreCheckpoints = true;
				WaveText.text = (waveIndex + 1).ToString() + Localizator.Colors["yellow"] + "/--";
			}
		}
		else
		{
			WaveText.text = (waveIndex + 1).ToString() + Localizator.Colors["yellow"] + "/--";
		}
	}

                        
	private void OnEnable()
	{
		ComboSystem.OnComboExpire += PulseScoreText;
	}

	private void OnDisable()
	{
		ComboSystem.OnComboExpire -= PulseScoreText;
	}

	private void Update()
	{
		PlayerCore player = GameController.Instance.Player;
		// Update score text
		if (player.Score != _prevScore)
		{
			_prevScore = player.Score;
			ScoreText.text = player.Score.ToString();
		}

		// Progress bar
		if (_targetProgress > _currentProgress)
		{
			_currentProgress = Mathf.SmoothDamp(_currentProgress, _targetProgress, ref _barSmootVelocity, BarSmoothTime);
			UpdateProgressBar(_currentProgress);
		}

	}

	public void SetupProgress(float progress)
	{
		// Lower or equal values snap the bar immediately, for example when progress resets to 0
		// for a new wave.
		if (progress <= _currentProgress)
		{
			_currentProgress = progress;
			_targetProgress = progress;
			UpdateProgressBar(_currentProgress);
		}
		else
		{
			_targetProgress = progress;
		}
	}

	private void PulseScoreText()
	{
		// Grows to 1.5x over 0.2 s and back, repeated twice, ignoring time scale so it still plays
		// when the game is slowed.
		LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.5f, 0.2f)
			.setEase(LeanTweenType.easeInOutSine)
			.setRepeat(2)
			.setLoopPingPong()
            .setIgnoreTimeScale(true);
	}

	private void UpdateProgressBar(float progress)
	{
		BarFillerSprite.SetWidth(progress);
    }
}
