// Stand-in for Unity's immediate-mode GUI as used (GUI.color, GUI.depth, GUI.Label; GUIStyle with
// its normal state's background). There is no screen: values are kept and drawing does nothing.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }

		public static void Label(Rect position, Texture image, GUIStyle style) { }
	}
}
