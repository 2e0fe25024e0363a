/*
 * One level data set of the A/B test: its postfix name and its share of players.
 */
[System.Serializable]
public class LevelSetInfo
{
	public string name;
	public int portion;
}
