using System;
using UnityEngine;

/// <summary>
/// Selectable highscore tab.
/// </summary>
public class SelectableHighscoreTab : SelectableTab
{
	/// <summary>
	/// The sprite.
	/// </summary>
	[Header("Highscore tab specific fields")]
	public tk2dBaseSprite Sprite;

	/// <summary>
	/// The selected sprite name.
	/// </summary>
	public string SelectedSpriteName;

	/// <summary>
	/// The deselected sprite name.
	/// </summary>
	public string DeselectedSpriteName;

	/// <summary>
	/// The weekly challenge score display controller.
	/// </summary>
	public WeeklyChallengeScoreDisplayController WeeklyChallengeScoreDisplayController;

	/// <summary>
	/// The type of the highscore these tabs are expressing.
	/// </summary>
	public HighScoreType HighScoreType;

	/// <summary>
	/// Executes OnSelect
	/// </summary>
	public override void OnSelect()
	{
		// Animate the sprite scale to give the impression that this tab was chosen.
		LeanTween.scale(Sprite.gameObject, Vector3.one * 1.15f, .15f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);

		// Set the selected sprite.
		Sprite.SetSprite(SelectedSpriteName);

		// Points the shared score display at this tab's score type, so whichever tab is selected
		// last decides what is shown.
		WeeklyChallengeScoreDisplayController.Type = HighScoreType;
	}

	/// <summary>
	/// Executes on deselect
	/// </summary>
	public override void OnDeselect()
	{
		// Set the deselected sprite.
		Sprite.SetSprite(DeselectedSpriteName);
	}

	/// <summary>
	/// Executes the activated action.
	/// </summary>
	public override void Activate(Color32 activateColor)
	{
		// Set the alpha color
		Sprite.SetColor(activateColor);
	}

	/// <summary>
	/// Executes the deactivated action.
	/// </summary>
	public override void Deactivate(Color32 deactivateColor)
	{
		// Set the alpha color
		Sprite.SetColor(deactivateColor);
	}
}
