/// <summary>
/// The names of the shared sound effects, as BMSoundHelper plays them.
/// </summary>
public static class DefaultDatas {
	public const string common_button = "common_button";
	public const string common_congrat = "common_congrat";
	public const string common_treasure = "common_treasure";
	public const string popup_in = "popup_in";
	public const string popup_out = "popup_out";
}
