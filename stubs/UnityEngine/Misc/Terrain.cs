// Stands in for the Unity engine: terrains and their splat maps (UnityEngine.Terrain, TerrainData, TerrainLayer).
using System;

namespace UnityEngine
{
    /// <summary>A terrain spanning transform.position .. + terrainData.size along world X and Z.</summary>
    public class Terrain : Behaviour
    {
        [SerializeField] private TerrainData m_TerrainData;

        public TerrainData terrainData { get => m_TerrainData; set => m_TerrainData = value; }
    }

    public class TerrainLayer : Object
    {
    }

    public class TerrainData : Object
    {
        private int resolution = 16;
        private TerrainLayer[] layers = new TerrainLayer[0];
        private float[,,] alphamaps = new float[16, 16, 0];

        /// <summary>Width (x), height (y) and length (z) in world units.</summary>
        public Vector3 size { get; set; }

        /// <summary>Cells along each side of the alphamap (16..4096); setting it starts the map anew.</summary>
        public int alphamapResolution
        {
            get => resolution;
            set
            {
                resolution = Mathf.Clamp(value, 16, 4096);
                ResetAlphamaps();
            }
        }

        public int alphamapWidth => resolution;
        public int alphamapHeight => resolution;
        public int alphamapLayers => layers.Length;

        /// <summary>Setting the layers starts the map anew, with full weight on the first layer.</summary>
        public TerrainLayer[] terrainLayers
        {
            get => (TerrainLayer[])layers.Clone();
            set
            {
                layers = value == null ? new TerrainLayer[0] : (TerrainLayer[])value.Clone();
                ResetAlphamaps();
            }
        }

        private void ResetAlphamaps()
        {
            alphamaps = new float[resolution, resolution, layers.Length];
            if (layers.Length > 0)
                for (int y = 0; y < resolution; y++)
                    for (int x = 0; x < resolution; x++)
                        alphamaps[y, x, 0] = 1f;
        }

        /// <summary>The weights of the cells from (x, y), indexed [y, x, layer]; x runs along world X, y along world Z.</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > resolution || y + height > resolution)
                throw new ArgumentException("Trying to access out-of-bounds terrain alphamap information.");
            var map = new float[height, width, layers.Length];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < layers.Length; l++)
                        map[j, i, l] = alphamaps[y + j, x + i, l];
            return map;
        }

        /// <summary>Writes weights indexed [y, x, layer] into the cells from (x, y).</summary>
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int height = map.GetLength(0), width = map.GetLength(1);
            if (map.GetLength(2) != layers.Length)
                throw new ArgumentException("Float array size wrong (layers should be " + layers.Length + ")");
            if (x < 0 || y < 0 || x + width > resolution || y + height > resolution)
                throw new ArgumentException("Trying to access out-of-bounds terrain alphamap information.");
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < layers.Length; l++)
                        alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }
}
