// Stands in for the camera image-effect assets the game names: the Blur effect (as in Unity's
// Standard Assets fast blur), which only keeps its settings (headless: there is no rendering), and the
// MKGlow glow effect's namespace, which the code imports and uses nothing of.
using UnityEngine;

public class Blur : MonoBehaviour
{
    public int downsample = 1;
    public float blurSize = 3f;
    public int blurIterations = 2;
    public Shader blurShader;
}

namespace MKGlowSystem
{
}
