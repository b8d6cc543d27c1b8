/*
 * Remote settings parsed from LoadableSettings.json. Every field has a usable default, so a JSON
 * file that sets only some values still yields complete settings. FeatureControl groups on/off
 * switches for game features. PushNotificationRewards groups crystal and booster reward values
 * with their constraints. DataManager.GetSettings returns a new default instance before the file
 * has loaded.
 */
using System.Collections.Generic;

public class PushNotificationRewards
{
	public int CrystalAmount;
	public int CrystalTimeConstraint;
	public int CrystalAmountConstraint;

	public int BoosterRewardTimeConstraint;
	public int BoosterRewardItemAmountConstraint;

	public Dictionary<UsableItemType, int> BoosterRewardData = new Dictionary<UsableItemType, int>();
}

/// <summary>
/// Feature switches. A flag missing from the JSON keeps the default shown here.
/// </summary>
public class FeatureControl
{
    public bool DailyReward						= true;

    public bool RateGamePopup					= false;
    public bool WeaponDockTutorial				= true;
    public bool WeeklyChallengeReward			= true;

    public bool FBMotivationalPopup				= false;
    public bool FlyGenerals						= true;
    public bool PunchAFriend					= true;

    public bool RoyalStatus						= false;
    public bool FreeBoosters					= true;

    public bool BonusBoosters					= false;

    public bool FlyIntroduction					= true;

    public bool BattleHeat						= false;

    public bool LocalNotificationFourHours			= true;
    public bool LocalNotificationOneDay				= true;
    public bool LocalNotificationOneWeek			= true;
    public bool LocalNotificationTwoWeeks			= true;
    public bool LocalNotificationOneMonth			= true;
    public bool LocalNotificationTwoMonths			= true;
    public bool LocalNotificationBoostersRecharged	= true;
}

public class LoadableSettings
{
	public bool IsNewVersionAvailable;

	public int DefaultHoneyAmount;
	public int DefaultCrystalAmount;

	public float AspectRatioFactorModifier;

	/// <summary>
	/// Thirty default entries, indexed 0 to 29 as the row comments mark.
	/// </summary>
	public int[] DailyRewardAmount = {
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2, // 0 - 9
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2, // 10 - 19
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2, // 20 - 29
	};

	public int RateGamePopupInterval		= -1;

	public int CrystalAdLimit				= 4;
	public int CrystalAdRechargeTime		= 600;

	public int DefaultHighscoreList			= 2;

	/// <summary>
	/// Starting booster counts for a first-time user, 16 of each of the three usable items.
	/// </summary>
	public Dictionary<UsableItemType, int> FirstTimeUserBoosterAmounts = new Dictionary<UsableItemType, int> { 
		{ UsableItemType.EXPLOSIVE_BARREL,	16 }, 
		{ UsableItemType.WRECKING_BALL,		16 }, 
		{ UsableItemType.SCYTHE_WHEEL,		16 } 
	};

	public FeatureControl Features = new FeatureControl();

	public PushNotificationRewards PushRewards = new PushNotificationRewards(){
		CrystalTimeConstraint = 0x5,
		CrystalAmountConstraint = 0xa,
		CrystalAmount = 0x0,
		BoosterRewardTimeConstraint = 0x15180,
		BoosterRewardItemAmountConstraint = 0,
		BoosterRewardData = new Dictionary<UsableItemType, int>(){
			{ UsableItemType.EXPLOSIVE_BARREL,	0x2 }, 
			{ UsableItemType.WRECKING_BALL, 	0x2 }, 
			{ UsableItemType.SCYTHE_WHEEL, 		0x2 }
		}
	};

	/// <summary>
	/// Video ad services listed per platform as plain names, in priority order.
	/// </summary>
	public string[] VideoAdServicePriorityForIOS	= new string[]{ "unity", "adcolony", "chartboost" };
	public string[] VideoAdServicePriorityForAndroid	= new string[]{ "unity", "adcolony", "chartboost" };
}
