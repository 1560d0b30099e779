/*
 * Each frame, fits the target camera to the screen aspect so that width units stay visible from
 * the centre to each side edge. Orthographic cameras get this through orthographicSize.
 * Perspective cameras get it through a vertical field of view measured at
 * referencePerspectiveDepth.
 */
using UnityEngine;

namespace Telrolin.General {

	[RequireComponent(typeof(Camera))]
	public class FixedWidthCamera : MonoBehaviour {

		[Tooltip("Ortographic width of the camera")]
		[SerializeField]
		private float width = 16;

		[Tooltip("Reference distance for the perspective cameras")]
		[SerializeField]
		private float referencePerspectiveDepth = 16;

		[Tooltip("Target camera [optional, finds if attached]")]
		[SerializeField]
		private Camera targetCamera;

		public float Width {
			get => width;
			set => width = value;
		}

		public float ReferencePerspectiveDepth {
			get => referencePerspectiveDepth;
			set => referencePerspectiveDepth = value;
		}

		public Camera Target {
			get {
				if (targetCamera == null)
					targetCamera = GetComponent<Camera>();
				if (targetCamera == null)
					targetCamera = Camera.main;
				return targetCamera;
			}
			set => targetCamera = value;
		}

		private void Update () {

			// Example: width 16 on a 1920x1080 screen gives orthographicSize 9. That is half of an
			// 18-unit-tall view, which is 32 units wide.
			if (Target.orthographic)
				Target.orthographicSize = width * Screen.height / Screen.width;
			else
				Target.fieldOfView = 360 * Mathf.Atan(Screen.height * width / (Screen.width * referencePerspectiveDepth)) / Mathf.PI;
		}
	}
}
