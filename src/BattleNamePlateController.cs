/*
 * Fills the battle name plate. Outside the scene named "Battle" it disables itself. Otherwise,
 * once data is loaded and GameController is initialized, it shows the weekly challenge title in
 * the region text and hides the hive and stage names.
 */
using System.Collections;
using BriraVel;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleNamePlateController : MonoBehaviour
{
    public tk2dTextMesh TextRegionName;
    public tk2dTextMesh TextHiveName;
    public tk2dTextMesh TextStageName;
    public GameObject WeeklyChallengeRoot;
    public tk2dTextMesh WCRankText;
    public tk2dTextMesh WCRecordText;

    private void Awake()
    {
        // Deactivating does not stop the rest of Awake, so the child setup below still runs.
        if (SceneManager.GetActiveScene().name != "Battle")
            gameObject.SetActive(false);

        TextHiveName.gameObject.SetActive(true);
        TextStageName.gameObject.SetActive(true);
        WeeklyChallengeRoot.SetActive(false);
    }

    private IEnumerator Start()
    {
        while (!DataManager.DataLoaded || !GameController.Instance.IsInitialized)
            yield return 0;

        TextRegionName.text = Localizator.GetValueByKey("weekly_challenge_title", Localizator.FormattingStyle.UPPERCASE);
        TextHiveName.gameObject.SetActive(false);
        TextStageName.gameObject.SetActive(false);
    }
}
