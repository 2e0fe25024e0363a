// The channel build's switch: when set, the social logins, cross-promotion and analytics sends are off.
public static class MyGameManager
{
	public static bool isMyGame;
}
