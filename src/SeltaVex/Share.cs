using UnityEngine;

namespace SeltaVex
{
	public static class Share
	{
		// Opens the mail composer for a feedback mail.
		public static void SendFeedback()
		{
			Application.OpenURL("mailto:?subject=Feedback");
		}
	}
}
