/*
 * Scales a background quad so its texture covers the tk2d camera's screen extents without
 * distortion, matching one side exactly and letting the other overflow. It runs once, in Start, so
 * a later change in screen size is not followed.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class BGStretch : MonoBehaviour
{
    public tk2dCamera cam;

	// Use this for initialization
	void Start ()
    {
        StretchScale();
	}

    void StretchScale()
    {
        Texture originTexture = GetComponent<Renderer>().sharedMaterial.mainTexture;
        Rect screenExtents = cam.ScreenExtents;

        // The cast to float avoids integer division: 800/600 would give 1 instead of 1.33.
        float textureWH = (float)originTexture.width / originTexture.height;
        float screenWH = screenExtents.width / screenExtents.height;

        // 화면즈음에 맞게 스트레치를 해주어야한다.
        if (textureWH > screenWH)
        {
            // 해상도가 더넓으니 세로길이에 비율맞게 스트레치 시키면 된다.
            transform.localScale = new Vector3(screenExtents.height * textureWH, screenExtents.height, 1f);
        }
        else
        {
            // Here the texture is narrower than the screen, so the width is matched: a square
            // texture on a 16:9 screen gets a height equal to the width and overflows top and
            // bottom.
            transform.localScale = new Vector3(screenExtents.width , screenExtents.width / textureWH, 1f);
        }
    }
}
