/*
 * Main-screen button that uses the main camera and shows a centered description under the ad.
 */
using UnityEngine;

public class CP_BtnMain : CrossPromotionButton
{
	public SpriteRenderer display;

	[SerializeField]
	private TextMesh descText;

	private void Start()
	{
		this.cam = CrossPromotionManagerV2.Instance.cam_main;
		this.descText.anchor = TextAnchor.MiddleCenter;
		this.descText.alignment = TextAlignment.Center;
	}

	/// <summary>
	/// Puts the same scale on the transform, the collider and the rest pose. The pressed pose is
	/// 90% of that.
	/// </summary>
	public override void SetLocalScale(Vector3 scale)
	{
		base.transform.localScale = scale;
		this.boxCollider.size = scale;
		this.onUpScale = scale;
		this.onDownScale = scale * 0.9f;
	}

	public void SetDestText(string _text)
	{
		this.descText.text = _text;
	}
}
