namespace PriveLio.Definitions
{
	// Which banner order AdManager.Run starts: the live one or the test one.
	public enum AD_ORDER_ID
	{
		BANNER_BASE,
		BANNER_TEST
	}
}
