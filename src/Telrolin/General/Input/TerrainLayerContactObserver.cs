using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Watches a body with a 3D collider and tells how much of a terrain layer lies under it while
    /// it touches a terrain
    /// </summary>
    /// <see cref="AnalogInput1DTerrainLayerContact"/>
    public class TerrainLayerContactObserver : MonoBehaviour
    {
        #region Member Fields

        /// <summary>
        /// Terrains currently touched, in the order the contacts began
        /// </summary>
        private readonly List<Terrain> _terrains = new List<Terrain>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Weight of the layer in the alphamap of the touched terrain under the body's position
        /// (summed where the layer stands more than once); 0 when no terrain is touched
        /// </summary>
        /// <param name="layer">Layer of interest</param>
        public float LayerMass(TerrainLayer layer)
        {
            // Destroyed terrains drop out; the latest contact still held is sampled.
            _terrains.RemoveAll(t => t == null);
            if (_terrains.Count == 0 || layer == null)
                return 0f;

            Terrain terrain = _terrains[_terrains.Count - 1];
            TerrainData data = terrain.terrainData;
            if (data == null)
                return 0f;

            Vector3 local = transform.position - terrain.transform.position;
            int x = Mathf.Clamp((int)(local.x / data.size.x * data.alphamapWidth), 0, data.alphamapWidth - 1);
            int y = Mathf.Clamp((int)(local.z / data.size.z * data.alphamapHeight), 0, data.alphamapHeight - 1);
            float[,,] weights = data.GetAlphamaps(x, y, 1, 1);

            TerrainLayer[] layers = data.terrainLayers;
            float mass = 0f;
            for (int i = 0; i < data.alphamapLayers && i < layers.Length; i++)
            {
                if (layers[i] == layer)
                    mass += weights[0, 0, i];
            }
            return mass;
        }

        #endregion

        #region Unity Methods

        private void OnCollisionEnter(Collision collision)
        {
            Touch(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            Touch(collision);
        }

        private void OnCollisionExit(Collision collision)
        {
            Terrain terrain = collision.gameObject.GetComponent<Terrain>();
            if (terrain != null)
                _terrains.Remove(terrain);
        }

        #endregion

        #region Internal Behaviours

        private void Touch(Collision collision)
        {
            Terrain terrain = collision.gameObject.GetComponent<Terrain>();
            if (terrain != null && !_terrains.Contains(terrain))
                _terrains.Add(terrain);
        }

        #endregion
    }
}
