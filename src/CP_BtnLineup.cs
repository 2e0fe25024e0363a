/*
 * Lineup button that sizes its frame's RectTransform instead of its own transform, and keeps its
 * press collider at a fixed world size while the press tween scales it.
 */
using UnityEngine;

public class CP_BtnLineup : CrossPromotionButton
{
	private float colliderSize;

	private void Start()
	{
		this.cam = CrossPromotionManagerV2.Instance.cam_lineup;
	}

	public override void SetLocalScale(Vector3 scale)
	{
		this.frame.GetComponent<RectTransform>().sizeDelta = new Vector2(scale.x, scale.y);
		this.boxCollider.size = scale * 1.1f;
		this.colliderSize = this.boxCollider.size.x;
		this.onUpScale = Vector3.one;
		this.onDownScale = Vector3.one * 0.9f;
	}

	protected override void OnUpdateTweenButton()
	{
		// Divides by the current scale so the world size stays at colliderSize, e.g. 110 * 1 / 0.9
		// = 122.2 at a 0.9 press scale.
		float size = this.colliderSize * this.onUpScale.x / base.transform.localScale.x;
		this.boxCollider.size = new Vector2(size, size);
	}
}
