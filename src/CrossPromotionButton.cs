/*
 * Gives cross-promotion buttons a squash-on-press feel and a click that counts only on release
 * over the button. A mouse press shrinks the button and cancels any pending click coroutine. While
 * it is pressed, Update shrinks or restores the button as the pointer leaves and returns, and
 * drops the press entirely if the manager reports scrolling. A release over the button asks the
 * manager to start the click coroutine for CurCP. Scale changes run as HOTween tweens keyed by the
 * object's name, so Complete by that id affects every tween sharing the name.
 */
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class CrossPromotionButton : MonoBehaviour
{
	private CrossPromotion _curCP;

	private BoxCollider _boxCollider;

	public Vector3 onUpScale;

	public Vector3 onDownScale;

	protected Vector3 tweenTargetScale = Vector3.one;

	public float tweenDuration = 1f;

	protected bool internalTweenInProgress;

	protected bool isPress;

	protected bool isMouseover;

	protected Camera cam;

	protected RectTransform rect;

	protected CrossPromotionFrame frame;

	public CrossPromotion CurCP
	{
		get
		{
			return this._curCP;
		}
		set
		{
			this._curCP = value;
		}
	}

	public BoxCollider boxCollider
	{
		get
		{
			if (this._boxCollider == null)
			{
				this._boxCollider = base.GetComponent<BoxCollider>();
			}
			return this._boxCollider;
		}
	}

	public CrossPromotionFrame Frame
	{
		get
		{
			return this.frame;
		}
		set
		{
			this.frame = value;
		}
	}

	/// <summary>
	/// The object starts inactive and its collider center is moved to -2 on local z.
	/// </summary>
	private void Awake()
	{
		base.gameObject.SetActive(false);
		this.boxCollider.center = new Vector3(0f, 0f, -2f);
	}

	/// <summary>
	/// Subclasses must override this; the base only asserts.
	/// </summary>
	public virtual void SetLocalScale(Vector3 scale)
	{
		Debugger.Assert(false, "CrossPromotionButton.SetLocalScale(). You have to override this method");
	}

	protected void OnEnable()
	{
		this.internalTweenInProgress = false;
		this.isPress = false;
		this.isMouseover = false;
	}

	private void OnMouseDown()
	{
		this.isPress = true;
		this.isMouseover = true;
		this.ButtonDown();
		// A fresh tap cancels a click coroutine still pending from an earlier release.
		if (CrossPromotionManagerV2.Instance.isCoOnClickRunning)
		{
			CrossPromotionManagerV2.Instance.StopOnClickCo();
		}
	}

	private void OnMouseUp()
	{
		// A press revoked by scrolling has already cleared isPress, so no click starts.
		if (!this.isPress)
		{
			return;
		}
		this.ButtonUp();
		if (this.CheckMouseOver())
		{
			CrossPromotionManagerV2.Instance.StartOnClickCo(this.CurCP);
		}
		this.isPress = false;
		this.isMouseover = false;
	}

	/// <summary>
	/// With zero duration it snaps to the pressed scale. Otherwise it restarts from the rest scale.
	/// Any running tween is first completed to its end, so two tweens never drive localScale at
	/// once.
	/// </summary>
	private void ButtonDown()
	{
		if (this.tweenDuration <= 0f)
		{
			base.transform.localScale = this.onDownScale;
		}
		else
		{
			base.transform.localScale = this.onUpScale;
			this.tweenTargetScale = this.onDownScale;
			if (!this.internalTweenInProgress)
			{
				this.TweenButton();
				this.internalTweenInProgress = true;
			}
			else
			{
				HOTween.Complete(base.gameObject.name);
				this.TweenButton();
				this.internalTweenInProgress = true;
			}
		}
	}

	private void ButtonUp()
	{
		if (this.tweenDuration <= 0f)
		{
			base.transform.localScale = this.onUpScale;
		}
		else
		{
			this.tweenTargetScale = this.onUpScale;
			if (!this.internalTweenInProgress)
			{
				this.TweenButton();
				this.internalTweenInProgress = true;
			}
			else
			{
				HOTween.Complete(base.gameObject.name);
				this.TweenButton();
				this.internalTweenInProgress = true;
			}
		}
	}

	private void TweenButton()
	{
		TweenParms parms = new TweenParms().Prop("localScale", this.tweenTargetScale).Id(base.gameObject.name).Ease(EaseType.EaseOutElastic, 1.2f, 0.15f).OnUpdate(new TweenDelegate.TweenCallback(this.OnUpdateTweenButton)).OnComplete(new TweenDelegate.TweenCallback(this.OnCompleteTweenButton));
		HOTween.To(base.transform, this.tweenDuration, parms);
	}

	/// <summary>
	/// Keeps the collider's world size constant during the tween: local size is up² divided by
	/// current scale. For example, with up 2 and scale 1.8 it gives 2.22, which is still 4 in world
	/// units. At rest it equals onUpScale.x.
	/// </summary>
	protected virtual void OnUpdateTweenButton()
	{
		float size = this.onUpScale.x / base.transform.localScale.x * this.onUpScale.x;
		this.boxCollider.size = new Vector2(size, size);
	}

	private void OnCompleteTweenButton()
	{
		this.internalTweenInProgress = false;
	}

	/// <summary>
	/// Counts only when the first collider hit along the camera ray is this button, so anything in
	/// front of it blocks the click.
	/// </summary>
	private bool CheckMouseOver()
	{
		Ray ray = this.cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		return Physics.Raycast(ray, out raycastHit) && raycastHit.transform == base.transform;
	}

	/// <summary>
	/// Clears isPress before releasing, so the later OnMouseUp returns early.
	/// </summary>
	private void RevokeClick()
	{
		this.isPress = false;
		this.isMouseover = false;
		this.ButtonUp();
	}

	/// <summary>
	/// Runs only while pressed. isMouseover is updated last so the next frame can detect the edge.
	/// </summary>
	private void Update()
	{
		if (!this.isPress)
		{
			return;
		}
		if (CrossPromotionManagerV2.Instance.scrollMoving)
		{
			this.RevokeClick();
			return;
		}
		bool isOver = this.CheckMouseOver();
		if (this.isMouseover && !isOver)
		{
			this.ButtonUp();
		}
		else if (!this.isMouseover && isOver)
		{
			this.ButtonDown();
		}
		this.isMouseover = isOver;
	}
}
