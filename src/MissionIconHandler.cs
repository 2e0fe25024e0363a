/*
 * A component that holds one sprite reference; its DoDataExchange is empty.
 */
using UnityEngine;

public class MissionIconHandler : MonoBehaviour, IWidget, IHandlerBase {
	public tk2dSprite sprite;

	public void DoDataExchange() {
	}
}
