/*
 * Holds one touch either from explicit values or copied from a Unity Touch, so mouse input and
 * real touches can share one shape. The properties are set only in the constructors.
 */
using UnityEngine;

public struct tk2dUITouch {
	public const int MOUSE_POINTER_FINGER_ID = 9999;

	/// <summary>
	/// The this() call zeroes the auto-property backing fields first, which a struct constructor
	/// must do before assigning through properties.
	/// </summary>
	public tk2dUITouch( TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime ) : this() {
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
    }
	
	public tk2dUITouch( Touch touch ) : this() {
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
    }

	public TouchPhase phase { get; private set; }
	public int fingerId { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }
	
	public override string ToString() {
		// Lists the fields comma-separated in constructor order.
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
