using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A TerrainLayerContactObserver wrapper input module
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="TerrainLayerContactObserver"/>
    public class AnalogInput1DTerrainLayerContact : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Input value scaler
        /// </summary>
        [Tooltip("Input value scaler")]
        [SerializeField]
        private float valueMultiplier = 1f;

        /// <summary>
        /// Contact observer
        /// </summary>
        [Tooltip("Contact observer")]
        [SerializeField]
        private TerrainLayerContactObserver observer = null;

        /// <summary>
        /// Layer of interest
        /// </summary>
        [Tooltip("Layer of interest")]
        [SerializeField]
        private TerrainLayer layer = null;

        #endregion

        #region Overrides
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // A missing observer or layer gives 0, and HasValue is false as a result.
                return observer == null || layer == null ?
                    0f : observer.LayerMass(layer) * valueMultiplier;
            }
        }

        #endregion
    }
}
