/*
 * Static holder of the platform's live parts, assigned by the components as they wake up and read
 * everywhere through Context.X. Callers that write `using static PriveLio.Context;` reach the same
 * members by their bare names.
 */
namespace PriveLio
{
	public static class Context
	{
		public static PlatformContext BMPlatform;
		public static UncleBillContext UncleBill;
		public static FlurryHelper Flurry;
		public static AppsFlyerManager AppsFlyerHelper;
		public static SocialPlatformBase SocialPlatformBase = new SocialPlatformBase();

		// Context.AdManager.X and the bare AdManager.X are the one global AdManager.
		public class AdManager : global::AdManager { }
	}
}
