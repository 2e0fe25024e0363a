// Build-time switches. ISADD sends analytics under the "_private" id.
public static class IngameDefine
{
	public static bool ISADD = false;
}
