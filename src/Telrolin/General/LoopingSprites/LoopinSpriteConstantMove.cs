/*
 * Scrolls the sibling LoopingSpriteController at a constant rate: each frame it adds
 * movementSpeed, in world units per second, scaled by frame time, to the controller's Position,
 * which wraps the result.
 */
using UnityEngine;

namespace Telrolin.General.LoopingSprites
{
	[RequireComponent(typeof(LoopingSpriteController))]
	public class LoopinSpriteConstantMove : MonoBehaviour
	{
		#region Unity Methods

		void Start()
		{
			_controller = GetComponent<LoopingSpriteController>();
		}

		void Update()
		{
			_controller.Position += Time.deltaTime * movementSpeed;
		}

		#endregion

		#region Serialized Fields

		[Tooltip("Movement speed of the attached LoopingSpriteController")]
		[SerializeField]
		private Vector2 movementSpeed;

		#endregion

		#region Non-Serialized Fields

		[System.NonSerialized]
		private LoopingSpriteController _controller;

		#endregion
	}
}
