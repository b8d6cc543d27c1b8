/*
 * Polls each frame until the profile is loaded, then selects the settings' default highscore list.
 */
using System.Collections;

public class HighscoreSelectableTabController : SelectableTabController
{
	protected override void OnStart()
	{
		StopAllCoroutines();
		StartCoroutine(SelectHighscoreList());
	}

	private IEnumerator SelectHighscoreList()
	{
		while (!BriraVel.Profile.Loaded)
		{
			yield return 0;
		}

		var list = BriraVel.DataManager.GetSettings().DefaultHighscoreList;
		SetDefaultList(list);
	}
}
