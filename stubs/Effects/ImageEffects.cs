// Stands in for the camera image-effect assets the game names: the Blur effect (as in Unity's
// Standard Assets fast blur) and the MKGlow glow effect (namespace MKGlowSystem). Headless: there is
// no rendering, so they only keep their settings.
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
