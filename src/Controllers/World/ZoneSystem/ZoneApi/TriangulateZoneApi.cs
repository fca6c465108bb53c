/*
 * Picks a random point on a random triangle of this object's shared mesh, falling back to the
 * origin without a mesh. On awake it hides the mesh renderer, so the mesh acts only as an
 * invisible area shape.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi
{
  public class TriangulateZoneApi : ZoneApi
  {
    public override Vector3 GetRandomPointVector3()
    {
      MeshFilter meshFilter = GetComponent<MeshFilter>();
      if (meshFilter != null)
      {
        Mesh mesh = meshFilter.sharedMesh;
        if (mesh != null)
        {
          // Three index entries make one triangle: 12 indices give 4 triangles, and triangle 2
          // uses indices 6, 7 and 8.
          int indexLength = mesh.triangles.Length / 3;
          int index = Random.Range(0, indexLength);
          var triangle = new Triangle 
          { 
            VertexA = mesh.vertices[mesh.triangles[index * 3]], 
            VertexB = mesh.vertices[mesh.triangles[index * 3 + 1]], 
            VertexC = mesh.vertices[mesh.triangles[index * 3 + 2]] 
          };
          return triangle.GetRandomPoint();
        }
        return Vector3.zero;
      }
      return Vector3.zero;
    }

    protected override void OnAwake()
    {
      MeshRenderer meshRend = GetComponent<MeshRenderer>();
      if (meshRend != null && meshRend.enabled)
        meshRend.enabled = false;
    }
  }
}
