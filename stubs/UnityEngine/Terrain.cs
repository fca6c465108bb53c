// Stand-in for UnityEngine.Terrain, TerrainData and TreeInstance (engine): flat terrains that hold their values.
using System.Linq;

namespace UnityEngine
{
    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        public int prototypeIndex;
    }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public TreeInstance[] treeInstances { get; set; } = new TreeInstance[0];
        public int treeInstanceCount => treeInstances.Length;
    }

    public class Terrain : Behaviour
    {
        /// <summary>The last enabled Terrain on a live active object, else null.</summary>
        public static Terrain activeTerrain => Engine.LiveComponents(typeof(Terrain)).Cast<Terrain>().LastOrDefault(t => t.enabled);

        public TerrainData terrainData { get; set; } = new TerrainData();
        public float detailObjectDensity { get; set; } = 1f;

        /// <summary>The terrain is flat: its height is its transform's y.</summary>
        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
    }
}
