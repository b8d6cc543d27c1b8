/*
 * Runs the rescue (continue) screen after a failure. StartRescue waits for the profile and game
 * controller, then fills the continue count, price, video button and bee sprites. Each rescue
 * click subscribes to the shop's purchase events and starts a purchase. On success, the continue
 * is counted, reported to the weekly-challenge controller, and the handlers are removed again. The
 * price tier and the number of continues both come from the battle settings' ContinuePrices.
 */
using UnityEngine;
using System.Collections;
using BriraVel;

public class RescueGUIController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; the last instance to wake is the one reached through Instance.
	/// </summary>
	public static RescueGUIController Instance;
	
	public tk2dTextMesh ContinueText;
	public tk2dTextMesh PriceText;
    public GameObject VideoRescueButton;

    public BeeSpriteController BeeSprite1;
    public BeeSpriteController BeeSprite2;
    public BeeSpriteController BeeSprite3;

    /// <summary>
    /// Set after each successful purchase, true once used continues equal the maximum.
    /// </summary>
    public bool UsedAllContinues = false;
    public float BottomDisplayDelay = 1f;

	/// <summary>
	/// Overwritten with the length of ContinuePrices each time the screen is set up.
	/// </summary>
	private int _maxContinues = 3;
	/// <summary>
	/// Never reset in this class; it picks the price tier and hides the video option after the
	/// first continue.
	/// </summary>
	private int _usedContinues = 0;
	/// <summary>
	/// While true, StartRescue does nothing. It is cleared on a successful purchase or on quit, but
	/// not on a failed purchase.
	/// </summary>
	private bool _rescueEnabled = false;
    private WeeklyChallengeData wcData;

    void Awake()
    {
        Instance = this;
    }

	public void StartRescue()
    {
        if (_rescueEnabled == false)
        {
            // Cancels a setup still waiting from an earlier call before starting a new one.
            StopAllCoroutines();
            StartCoroutine(OnEnableCoroutine());
        }
	}

	IEnumerator OnEnableCoroutine()
	{
        while (Profile.Loaded == false)
			yield return 0;
        while (GameController.Instance == null)
            yield return 0;

        _rescueEnabled = true;
        wcData = DataManager.GetWeeklyChallengeData();
        _maxContinues = DataManager.GetBattleSettings().ContinuePrices.Length;

        VideoRescueButton.SetActive(IsAdAvailable());

        // Shows the remaining continues; for example, max 3 with 1 used shows 2.
        ContinueText.text = Localizator.GetValueByKey("use_rescue_pack_continue_amount", Localizator.FormattingStyle.UPPERCASE, _maxContinues - _usedContinues);
		PriceText.text = InGameShopManager.GetLocalizedPrice(GetShopItem())._2;

        // The video rescue is offered only before any continue has been used.
        if (_usedContinues >= 1)
            VideoRescueButton.SetActive(false);

        yield return new WaitForEndOfFrame();

        // Bees are set to the weekly challenge's bee level for the current wave.
        int currentBeeLevel = wcData.GetBeeData(GameController.Instance.Stats.CurrentWave).Level;
        BeeSprite1.Setup(currentBeeLevel);
        BeeSprite2.Setup(currentBeeLevel);
        BeeSprite3.Setup(currentBeeLevel);
	}
	
	void LateUpdate()
	{
	}

	InGameShopItems GetShopItem()
	{
        // 0 used gives the first price, 1 gives the second, and 2 or more give the third.
        return _usedContinues == 0 ? InGameShopItems.continue_first
             : _usedContinues == 1 ? InGameShopItems.continue_second
             : InGameShopItems.continue_third;
	}

    void OnPurchaseSuccess(InGameShopItems type)
    {
        _usedContinues++;
				
        // Passes the new continue count, the price tuple's first value cast to int, and whether
        // this was the video continue.
        GameController.Instance.WCController.Rescue(_usedContinues, (int)InGameShopManager.GetLocalizedPrice(type)._1, type == InGameShopItems.continue_video ? true : false);

        // Compared with ==, so this becomes true only on reaching the maximum exactly.
        UsedAllContinues = _usedContinues == _maxContinues;

        _rescueEnabled = false;

        InGameShopManager.OnPurchaseSuccess -= OnPurchaseSuccess;
        InGameShopManager.OnPurchaseFailed -= OnPurchaseFailed;
    }

    /// <summary>
    /// Opens the poverty popup with the reported rate and removes both handlers, leaving the rescue
    /// flag set.
    /// </summary>
    void OnPurchaseFailed(InGameShopItems type, int poverty)
    {
        PopUpGUIController.Instance.Open("below_poverty_rate");
        PovertyPopUp.Instance.SetPovertyRate(poverty, true, true);

        InGameShopManager.OnPurchaseSuccess -= OnPurchaseSuccess;
        InGameShopManager.OnPurchaseFailed -= OnPurchaseFailed;
    }

	public void OnClick_Rescue()
	{
        // Subscription is per click and is undone inside the result handlers; a click first removes
        // those of a purchase still waiting, so each handler is attached once.
        InGameShopManager.OnPurchaseSuccess -= OnPurchaseSuccess;
        InGameShopManager.OnPurchaseFailed -= OnPurchaseFailed;
        InGameShopManager.OnPurchaseSuccess += OnPurchaseSuccess;
        InGameShopManager.OnPurchaseFailed += OnPurchaseFailed;

        InGameShopManager.Instance.Buy(GetShopItem());
	}

    public void OnClick_VideoRescue()
    {
        InGameShopManager.OnPurchaseSuccess -= OnPurchaseSuccess;
        InGameShopManager.OnPurchaseFailed -= OnPurchaseFailed;
        InGameShopManager.OnPurchaseSuccess += OnPurchaseSuccess;
        InGameShopManager.OnPurchaseFailed += OnPurchaseFailed;

        InGameShopManager.Instance.Buy(InGameShopItems.continue_video);
    }

    public void OnClick_Quit()
    {
        GameController.Instance.WCController.Quit();
        _rescueEnabled = false;
    }

    bool IsAdAvailable()
    {
        return Advertisement.IsAdAvailable(false);
    }
	
    /// <summary>
    /// Counts unscaled time, so the delay still elapses when time scale is 0; it waits only and
    /// changes nothing.
    /// </summary>
    IEnumerator BottomDisplayRoutine()
    {
        float time = 0f;
        
        while (time < BottomDisplayDelay)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
    }
}
