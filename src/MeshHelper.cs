/*
 * Builds a new GameObject holding a four-vertex quad mesh in the XY plane, running from the local
 * origin to (width, height). The Rect and Vector2 overloads pass on only their sizes, so a Rect's
 * position is ignored. No material is assigned to the added MeshRenderer.
 */
using UnityEngine;

public class MeshHelper : MonoBehaviour {

	public static GameObject CreateSimplePlane(Rect rect) {
        return CreateSimplePlane(rect.width, rect.height);
    }

    public static GameObject CreateSimplePlane(Vector2 size) {
        return CreateSimplePlane(size.x, size.y);
    }
    
    public static GameObject CreateSimplePlane(float width, float height) {
        GameObject go = new GameObject();
        Vector3[] points = new Vector3[4];
        
        points[0] = new Vector3(0, 0, 0);
        points[1] = new Vector3(width, 0, 0);
        points[2] = new Vector3(0, height, 0);
        points[3] = new Vector3(width, height, 0);
        
        MeshFilter filter = go.AddComponent<MeshFilter>();
        go.AddComponent(typeof(MeshRenderer));
        Mesh planeMesh = new Mesh();
        filter.mesh = planeMesh;
        planeMesh.name = "Plane";
        planeMesh.vertices = points;
        // Triangles 0-2-1 and 2-3-1 split the quad along the diagonal between vertices 1 and 2.
        // They are wound to face negative z, the same way as the normals.
        int[] tris = new int[] { 0, 2, 1, 2, 3, 1 };
        planeMesh.triangles = tris;
        Vector3[] normals = new Vector3[] { 
            -Vector3.forward, 
            -Vector3.forward, 
            -Vector3.forward, 
            -Vector3.forward 
        };
        planeMesh.normals = normals;
        // Maps the whole texture once across the quad: (0,0) sits at the origin corner and (1,1)
        // at (width, height).
        Vector2[] uv = new Vector2[] {
            new Vector2(0, 0), new Vector2(1, 0),
            new Vector2(0, 1), new Vector2(1, 1)
        };
        planeMesh.uv = uv;
        planeMesh.RecalculateBounds();
        
        return go;
    }
}
