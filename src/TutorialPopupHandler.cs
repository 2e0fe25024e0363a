/*
 * Builds the tutorial popup from a tutorial record, choosing the small or full layout and placing
 * a mask, a bouncing arrow, a pulsing finger and a direction marker over a target object. Target
 * positions are converted into the camera's local space so the overlays line up with it on screen.
 * The arrow and finger loop through HOTween sequences tagged with string ids; OnLeavePopup kills
 * both by id.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using TMPro;
using UnityEngine;

public class TutorialPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	public GameObject small;

	public GameObject smallBg;

	public BoxCollider smallBtnBoxCollider;

	public TextMeshPro smallMessage;

	public GameObject full;

	public TextMeshPro fullTitle;

	public TextMeshPro fullMessage;

	public tk2dSprite fullSprite;

	public GameObject maskRoot;

	public GameObject mask;

	public GameObject arrow;

	public GameObject arrowImg;

	public GameObject finger;

	public GameObject fingerImg;

	public GameObject direction;

	public GameObject curtainBg;

	public GameObject smallBtnDown;

	public GameObject smallBtnClick;

	public PopupAnimation popupAnimation;

	private TutorialInfo.Tutorial tutorial;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Debug.Log("dbg--TutorialPopupHandler--OnEnterPopup");
		// param must be an object array: [0] a TutorialInfo.Tutorial, [1] a Camera (this local
		// hides the tk2dCamera field) and [2] the target GameObject. The target is dereferenced
		// only when a mask, arrow, finger or direction is requested.
		object[] args = (object[])param;
		tutorial = (TutorialInfo.Tutorial)args[0];
		// Everything is hidden first so nothing from a previous tutorial lingers; the later steps
		// re-enable only what this tutorial asks for.
		arrow.gameObject.SetActive(false);
		finger.gameObject.SetActive(false);
		direction.gameObject.SetActive(false);
		maskRoot.gameObject.SetActive(false);
		transform.Find("Form/full/btn/ok/text").GetComponent<TextMeshPro>().text = "开始";
		mask.transform.localScale = Vector3.one * 2f * tutorial.maskSize;
		// The small layout resets its tap area to 30x30 at the origin and moves its background,
		// undoing any shrink and move left by an earlier "box" tutorial.
		if (tutorial.popupType.Equals("small"))
		{
			full.SetActive(false);
			small.SetActive(true);
			smallMessage.text = tutorial.message;
			smallBtnBoxCollider.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			smallBtnBoxCollider.size = new Vector3(30f, 30f, 1f);
			smallBg.transform.localPosition = new Vector3(0f, 5.5f, -1f);
			smallBtnDown.SetActive(!tutorial.isShowBg);
			smallBtnClick.SetActive(tutorial.isShowBg);
		}
		else if (tutorial.popupType.Equals("full"))
		{
			full.SetActive(true);
			small.SetActive(false);
			fullTitle.text = tutorial.title;
			fullMessage.text = tutorial.message;
			fullSprite.spriteName = tutorial.spriteName;
		}
		Camera cam = (Camera)args[1];
		GameObject target = (GameObject)args[2];
		if (tutorial.isMask)
		{
			// Only x and y of the camera-local position are kept, so the mask sits at z 0 under
			// its root.
			Vector3 maskPosition = cam.transform.InverseTransformPoint(target.transform.position);
			maskRoot.SetActive(true);
			maskRoot.gameObject.transform.localPosition = new Vector3(maskPosition.x, maskPosition.y, 0f);
		}
		if (tutorial.isShowBg)
		{
			popupAnimation.CloseDirection = DIRECTION.UP;
			popupAnimation.CloseDuration = 0.3f;
		}
		else
		{
			popupAnimation.CloseDirection = DIRECTION.NONE;
		}
		curtainBg.SetActive(tutorial.isShowBg);
		if (!tutorial.arrowType.Equals("none"))
		{
			Vector3 tutorialPosition = cam.transform.InverseTransformPoint(target.transform.position);
			StartArrow(tutorialPosition, tutorial.arrowDirection);
			// This runs after the small-layout setup and overrides it: the collider shrinks from
			// 30x30 to 3x3 and moves onto the target, and the down-state button is shown
			// regardless of isShowBg.
			if (tutorial.arrowType.Equals("box"))
			{
				smallBtnDown.SetActive(true);
				smallBtnClick.SetActive(false);
				smallBtnBoxCollider.gameObject.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, 0f);
				smallBtnBoxCollider.size = new Vector3(3f, 3f, 1f);
				smallBg.transform.localPosition = new Vector3(0f, 0f, -1f);
			}
		}
		else
		{
			StopArrow();
		}
		if (tutorial.isFinger)
		{
			Vector3 fingerPosition = cam.transform.InverseTransformPoint(target.transform.position);
			StartFinger(fingerPosition);
		}
		else
		{
			StopFinger();
		}
		if (tutorial.isDirection)
		{
			direction.gameObject.SetActive(true);
			Vector3 directionPosition = cam.transform.InverseTransformPoint(target.transform.position);
			direction.transform.localPosition = new Vector3(directionPosition.x, directionPosition.y, -10f);
		}
	}

	public void OnLeavePopup()
	{
		StopArrow();
		StopFinger();
	}

	private void StartArrow(Vector3 tutorialPosition, ArrowDirection direction = ArrowDirection.Up)
	{
		arrow.gameObject.SetActive(true);
		arrow.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, -10f);
		// None shows and positions the arrow but then hides it and returns before any tween is
		// created.
		if (direction == ArrowDirection.None)
		{
			arrow.gameObject.SetActive(false);
			return;
		}
		// Rotations are about z; any direction not listed keeps the arrow's previous rotation.
		switch (direction)
		{
		case ArrowDirection.Up:
			arrow.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			break;
		case ArrowDirection.Down:
			arrow.transform.eulerAngles = new Vector3(0f, 0f, 180f);
			break;
		case ArrowDirection.RightUp:
			arrow.transform.eulerAngles = new Vector3(0f, 0f, 315f);
			break;
		case ArrowDirection.RightDown:
			arrow.transform.eulerAngles = new Vector3(0f, 0f, 225f);
			break;
		case ArrowDirection.Left:
			arrow.transform.eulerAngles = new Vector3(0f, 0f, 90f);
			break;
		}
		// Resetting y to -2.5 fixes the tween target at -1.5 even if an earlier sequence left the
		// image mid-bounce.
		arrowImg.transform.localPosition = new Vector3(0f, -2.5f, 0f);
		// The second Loops call sets yoyo mode, so the image moves between y -2.5 and -1.5 every
		// 0.5 s until StopArrow kills this id.
		Sequence sequence = new Sequence(new SequenceParms().Loops(-1).Id("StartArrowAnimation").Loops(-1, LoopType.Yoyo));
		sequence.Insert(0f, HOTween.To(arrowImg.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0f, arrowImg.transform.localPosition.y + 1f, arrowImg.transform.localPosition.z)).Ease(EaseType.Linear)));
		sequence.Play();
	}

	private void StopArrow()
	{
		arrow.gameObject.SetActive(false);
		HOTween.Kill("StartArrowAnimation");
	}

	private void StartFinger(Vector3 tutorialPosition)
	{
		finger.gameObject.SetActive(true);
		finger.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, -10f);
		fingerImg.transform.localScale = Vector3.one;
		// Pulses the finger image between scale 1 and 0.8 every 0.5 s until StopFinger kills this
		// id.
		Sequence sequence = new Sequence(new SequenceParms().Loops(-1).Id("StartFingerAnimation").Loops(-1, LoopType.Yoyo));
		sequence.Insert(0f, HOTween.To(fingerImg.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 0.8f).Ease(EaseType.Linear)));
		sequence.Play();
	}

	private void StopFinger()
	{
		finger.gameObject.SetActive(false);
		HOTween.Kill("StartFingerAnimation");
	}

	private void Close()
	{
		Scene.ClosePopup("TutorialPopup", null);
	}

	private void Close2()
	{
		// Same as Close, but plays the button sound first.
		BMSoundHelper.Play("common_button", false, 1f);
		Scene.ClosePopup("TutorialPopup", null);
	}

	private void OnEscape()
	{
		Scene.ClosePopup("TutorialPopup", null);
	}
}
