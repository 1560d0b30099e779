/*
 * Drives the sibling LoopingSpriteController like a falling body. Each frame it moves the
 * controller by the current velocity, then accelerates that velocity by the 2D physics gravity
 * times gravityScale, and clamps the velocity's magnitude to terminalVelocity. The velocity
 * persists between frames and can be changed at any time through the properties.
 */
using UnityEngine;

namespace Telrolin.General.LoopingSprites
{
	[RequireComponent(typeof(LoopingSpriteController))]
	public class LoopingSpriteGravityFall : MonoBehaviour
	{
		#region Members

		public float GravityScale
		{
			get
			{
				return gravityScale;
			}

			set
			{
				gravityScale = value;
			}
		}

		public Vector2 FallVelocity
		{
			get
			{
				return velocity;
			}

			set
			{
				velocity = value;
			}
		}

		public float FallVelocityX
		{
			get
			{
				return velocity.x;
			}

			set
			{
				velocity.x = value;
			}
		}

		public float FallVelocityY
		{
			get
			{
				return velocity.y;
			}

			set
			{
				velocity.y = value;
			}
		}

		public float TerminalVelocity
		{
			get
			{
				return terminalVelocity;
			}
			
			set
			{
				terminalVelocity = value;
			}
		}

		#endregion

		#region Unity Methods

		private void Start()
		{
			_controller = GetComponent<LoopingSpriteController>();
		}

		private void Update()
		{
			// Uses the velocity from before this frame's gravity step, so the gravity added below
			// first shows up in next frame's movement.
			_controller.Position += Time.deltaTime * FallVelocity;
			FallVelocity += Physics2D.gravity * Time.deltaTime * gravityScale;

			// The default infinite terminal velocity never triggers this clamp. The clamp keeps
			// the direction and only shortens the vector.
			if (FallVelocity.magnitude > terminalVelocity)
				FallVelocity = terminalVelocity * FallVelocity.normalized;
		}

		#endregion

		#region Serialized Fields

		[Tooltip("Gravity scale for the fall")]
		[SerializeField]
		private float gravityScale = 1;

		[Tooltip("Current velocity (start/initial movement speed for the editor-only situations)")]
		[SerializeField]
		private Vector2 velocity = Vector2.zero;

		[Tooltip("Theorhetical upper bound for the velocity")]
		[SerializeField]
		private float terminalVelocity = float.PositiveInfinity;

		#endregion

		#region Non-Serialized Fields

		[System.NonSerialized]
		private LoopingSpriteController _controller;

		#endregion
	}
}
