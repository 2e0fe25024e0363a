// Whether the layout keeps room for the banner ad; Director clears it for paying players.
public static class BannerAnchor
{
	public static bool BannerActive { get; set; }
}
