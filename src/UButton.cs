/*
 * Turns pointer events into press-state callbacks. Awake registers four EventTrigger entries, and
 * the handlers track whether the pointer is inside and whether it is held. They call OnHoverOver
 * while held and inside, and OnHoverOut when that ends. Subclasses supply the two reactions and
 * may override Initialize, which runs after the listeners are added.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


[RequireComponent(typeof(EventTrigger))]
public abstract class UButton : MonoBehaviour {
	/// <summary>
	/// Filled by Reset when the component is added in the editor, and read by AddEvent in Awake, so
	/// it must be set by then.
	/// </summary>
	[SerializeField][HideInInspector] private EventTrigger et = null;
	
	private bool isIn = false;
	private bool isDown = false;
	
	private void Awake() {
		//	Add event
		AddEvent(EventTriggerType.PointerEnter, OnPointerEnter);
		AddEvent(EventTriggerType.PointerDown, OnPointerDown);
		AddEvent(EventTriggerType.PointerUp, OnPointerUp);
		AddEvent(EventTriggerType.PointerExit, OnPointerExit);
		
		//	Initialize
		Initialize();
	}
	
	private void Reset() {
		et = GetComponent<EventTrigger>();
	}
	
	private void AddEvent(EventTriggerType eventType, UnityAction<BaseEventData> callback) {
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = eventType;
		entry.callback.AddListener(callback);
		et.triggers.Add(entry);
	}
	
	private void OnPointerEnter(BaseEventData data) {
		isIn = true;
		// Re-entering while still held restores the pressed look; plain hover without a press does
		// nothing.
		if (isDown) {
			OnHoverOver();
		}
	}
	
	private void OnPointerDown(BaseEventData data) {
		isDown = true;
		OnHoverOver();
	}
	
	private void OnPointerUp(BaseEventData data) {
		isDown = false;
		// A release outside already got OnHoverOut on exit, so only a release inside calls it
		// here.
		if (isIn) {
			OnHoverOut();
		}
	}
	
	private void OnPointerExit(BaseEventData data) {
		isIn = false;
		if (isDown) {
			OnHoverOut();
		}
	}
	
	protected virtual void Initialize() {
		
	}
	
	protected abstract void OnHoverOver();
	protected abstract void OnHoverOut();
}
