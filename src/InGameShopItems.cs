/// <summary>
/// Everything sold in the game's shops. The names are the store product ids and the keys of
/// InGameShopItems.json.
/// </summary>
public enum InGameShopItems
{
	crystals_xxxxs,
	crystals_xxxs,
	crystals_xxs,
	crystals_xs,
	crystals_s,
	crystals_m,
	crystals_l,
	crystals_xl,
	crystals_video,
	honey_xs,
	honey_s,
	honey_m,
	honey_l,
	honey_xl,
	honey_xxl,
	scythe_wheel_xs,
	scythe_wheel_s,
	scythe_wheel_m,
	scythe_wheel_l,
	wrecking_ball_xs,
	wrecking_ball_s,
	wrecking_ball_m,
	wrecking_ball_l,
	explosive_barrel_xs,
	explosive_barrel_s,
	explosive_barrel_m,
	explosive_barrel_l,
	continue_first,
	continue_second,
	continue_third,
	continue_video
}
