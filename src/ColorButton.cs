/*
 * Tints a target object while a tk2dButton is held. On press it applies downColor, optionally a
 * random pick from a fixed six-color palette, and on release it applies either upColor or the
 * color captured at Start. The target's color-bearing components are looked up once in Awake, and
 * every color change is written to each one that is present.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour {
	public tk2dButton button = null;
	
	public GameObject targetObject = null;
	
	public Color downColor = Color.white;
	
	public Color upColor = Color.white;	
	
	public bool upColorOriginal = false;
	
	private tk2dSprite sprite = null;
	private tk2dSlicedSprite slicedSprite = null;
	private tk2dTextMesh textMesh = null;
	private PlaneRoundSpotObject planeRound = null;
	private PlaneMeshObject planeMesh = null;
	
	public bool randomColor = false;
	private static Color[] colors = { Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow };
	
	public Color originalColor = Color.white;
	
	/// <summary>
	/// Both button and targetObject must be assigned in the Inspector, because Awake dereferences
	/// them without checks.
	/// </summary>
	void Awake() {
		button.ButtonDownEvent += OnMsgButtonDown;
		button.ButtonUpEvent += OnMsgButtonUp;
		
		sprite = targetObject.GetComponent<tk2dSprite>();
		slicedSprite = targetObject.GetComponent<tk2dSlicedSprite>();
		textMesh = targetObject.GetComponent<tk2dTextMesh>();
		planeRound = targetObject.GetComponent<PlaneRoundSpotObject>();
		planeMesh = targetObject.GetComponent<PlaneMeshObject>();
		
		if(randomColor) {
			int randomColorIndex = Random.Range(0, colors.Length);
			downColor = colors[randomColorIndex];
		}
	}
	
	// Use this for initialization
	void Start () {
		SetOriginalColor();
	}
	
	/// <summary>
	/// When the target has several color-bearing components, the last one found in this order wins,
	/// so a plane mesh's color overrides a sprite's.
	/// </summary>
	public void SetOriginalColor() {
		if(null != sprite) {
			originalColor = sprite.color;
		}
		if(null != slicedSprite) {
			originalColor = slicedSprite.color;
		}
		if(null != textMesh) {
			originalColor = textMesh.color;
		}
		if(null != planeRound) {
			originalColor = planeRound.color;
		}
		if(null != planeMesh) {
			originalColor = planeMesh.color;
		}
		
	}
	
	/// <summary>
	/// With randomColor set, every press draws a fresh color, so two presses in a row can show
	/// different tints.
	/// </summary>
	void OnMsgButtonDown(tk2dButton button) {
		if(randomColor) {
			int randomColorIndex = Random.Range(0, colors.Length);
			downColor = colors[randomColorIndex];
		}
		
		ChangeColor(downColor);
	}
	
	void OnMsgButtonUp(tk2dButton button) {
		if(upColorOriginal) {
			ChangeColor(originalColor);			
		} else {
			ChangeColor(upColor);
		}
	}
	
	void ChangeColor(Color tempColor) {
		if(null != sprite) {
			sprite.color = tempColor;
		}
		if(null != slicedSprite) {
			slicedSprite.color = tempColor;
		}
		if(null != textMesh) {
			textMesh.color = tempColor;
			// A tk2d text mesh only rebuilds its geometry with the new color after Commit.
			textMesh.Commit();
		}
		if(null != planeRound) {
			planeRound.color = tempColor;
		}
		if(null != planeMesh) {
			planeMesh.color = tempColor;
		}
	}
}
