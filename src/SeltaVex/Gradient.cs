/*
 * Colours a UI graphic's mesh with a vertical gradient, bottomColor at its lowest vertex and
 * topColor at its highest, as a mesh effect applied whenever the graphic rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SeltaVex {
	[AddComponentMenu("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect {
	    public Color32 topColor = Color.white;
	    public Color32 bottomColor = Color.black;
	
	    public override void ModifyMesh(VertexHelper helper) {
	        // Inactive effects and empty meshes return early with vertices unchanged.
	        if (!IsActive() || helper.currentVertCount == 0) {
	            return;
	        }
	
	        List<UIVertex> vertexList = new List<UIVertex>();
	        helper.GetUIVertexStream(vertexList);
	
	        // The first pass finds the vertical extent over the triangle stream, starting both
	        // bounds at the first vertex.
	        float bottomY = vertexList[0].position.y;
	        float topY = vertexList[0].position.y;
	
	        for (int i = 1; i < vertexList.Count; i++) {
	            float y = vertexList[i].position.y;
	            if (y > topY) {
	                topY = y;
	            } else if (y < bottomY) {
	                bottomY = y;
	            }
	        }
	
	        float uiElementHeight = topY - bottomY;
	
	        UIVertex vertex = default(UIVertex);
	        for (int i = 0; i < helper.currentVertCount; i++) {
	            helper.PopulateUIVertex(ref vertex, i);
	            // Each vertex's height sets its blend: the bottom gets 0 and the top 1, so a
	            // vertex at y 25 between 0 and 100 sits a quarter of the way to topColor.
	            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiElementHeight);
	            helper.SetUIVertex(vertex, i);
	        }
	    }
	}
}
