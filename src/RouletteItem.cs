/*
 * Shows one wheel slot: Reset sets the icon art, scales it uniformly and prints the count.
 */
using UnityEngine;
using TMPro;

public class RouletteItem : MonoBehaviour
{
    public tk2dSprite icon;
    public TextMeshPro count;

    public void Reset(string _spriteName, int _count, float scale)
    {
        icon.spriteName = _spriteName;
        icon.scale = 1.0f * Vector3.one * scale;

        count.text = string.Format("{0}", _count);
    }
}
