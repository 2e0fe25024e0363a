/// <summary>
/// Plain holder for one ad's repository id, asset and store URLs, costs and description.
/// </summary>
public class CrossPromotionInfo
{
	public string repo_id;

	public string asset_url;

	public string store_url;

	public float cpi;

	public float cpm;

	public string desc;
}
