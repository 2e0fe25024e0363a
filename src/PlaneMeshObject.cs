using UnityEngine;

/// <summary>
/// A plane mesh and a round-spot plane whose tint ColorButton reads and writes through color.
/// </summary>
public class PlaneMeshObject : MonoBehaviour {
	public Color color = Color.white;
}

public class PlaneRoundSpotObject : MonoBehaviour {
	public Color color = Color.white;
}
