// Stands in for 2D Toolkit's sprite, text and animator components (tk2dBaseSprite, tk2dSprite,
// tk2dSlicedSprite, tk2dTextMesh, tk2dSpriteAnimator) and the tk2dProgress bar sprite the scenes
// use. Headless: they keep what the game sets (sprite name, colour, scale, text); nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }
    /// <summary>The name of the shown sprite of the collection.</summary>
    public string spriteName { get; set; } = "";
    public virtual Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50, 50);
    public Anchor anchor { get; set; } = Anchor.MiddleCenter;
}

/// <summary>A progress bar sprite: Percent (0..100) is the filled part.</summary>
public class tk2dProgress : tk2dBaseSprite
{
    float percent;
    public float Percent { get => percent; set => percent = Mathf.Clamp(value, 0f, 100f); }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
    /// <summary>Builds the text mesh from text and color; here there is no mesh, so the values set are final.</summary>
    public void Commit() { }
}

/// <summary>Plays sprite animation clips by name; each clip runs for ClipLength seconds and then stops on its last frame.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public const float ClipLength = 1f;
    public string defaultClipName = "default";
    public string CurrentClipName { get; private set; }
    public bool Playing { get; private set; }
    float time;
    public void Play() => Play(defaultClipName);
    public void Play(string name) { CurrentClipName = name; time = 0f; Playing = true; }
    void Update() { if (Playing && (time += Time.deltaTime) >= ClipLength) Playing = false; }
}
