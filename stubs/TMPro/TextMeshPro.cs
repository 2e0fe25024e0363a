// Stands in for TextMesh Pro (namespace TMPro): the world-space text component and its font asset
// type. Headless: the text keeps what the game sets; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProFont : ScriptableObject { }

    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public TextMeshProFont font { get; set; }
        /// <summary>The text's MeshRenderer (added when missing), whose material carries the outline and underlay colours.</summary>
        public Renderer renderer { get { var r = GetComponent<Renderer>(); if (r == null) r = gameObject.AddComponent<MeshRenderer>(); return r; } }
    }
}
