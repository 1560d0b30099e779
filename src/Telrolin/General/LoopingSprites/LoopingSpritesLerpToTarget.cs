/*
 * Eases the sibling LoopingSpriteController toward a target offset each frame, taking the shortest
 * way around the loop. The target is first wrapped into the controller's region. The positions one
 * region size below and above it are then weighed against it, and per axis the nearest candidate
 * allowed by the direction constraints is chosen. The controller's Position is interpolated toward
 * that candidate by lerpSpeed times frame time.
 */
using UnityEngine;

namespace Telrolin.General.LoopingSprites
{
	[RequireComponent(typeof(LoopingSpriteController))]
	public class LoopingSpritesLerpToTarget : MonoBehaviour
	{
		#region Enums

		[System.Serializable] public enum VerticalConstraints
		{
			ALLOW_UP_AND_DOWN,
			ALLOW_ONLY_UP,
			ALLOW_ONLY_DOWN
		}

		[System.Serializable] public enum HorizontalConstraints
		{
			ALLOW_LEFT_AND_RIGHT,
			ALLOW_ONLY_LEFT,
			ALLOW_ONLY_RIGHT
		}

		#endregion

		#region Members

		public Vector2 TargetPosition
		{
			get
			{
				return targetPosition;
			}

			set
			{
				targetPosition = value;
			}
		}

		public float TargetPositionX
		{
			get
			{
				return targetPosition.x;
			}

			set
			{
				targetPosition.x = value;
			}
		}

		public float TargetPositionY
		{
			get
			{
				return targetPosition.y;
			}

			set
			{
				targetPosition.y = value;
			}
		}

		public float LerpSpeed
		{
			get
			{
				return lerpSpeed;
			}

			set
			{
				lerpSpeed = value;
			}
		}

		public VerticalConstraints VerticalMovementConstraints
		{
			get
			{
				return verticalConstraints;
			}

			set
			{
				verticalConstraints = value;
			}
		}

		public HorizontalConstraints HorizontalMovementConstraints
		{
			get
			{
				return horizontalConstraints;
			}

			set
			{
				horizontalConstraints = value;
			}
		}

		/// <summary>
		/// Always yields a non-negative margin, even if a negative value was serialized.
		/// </summary>
		public float ConstraintErrorMargin
		{
			get
			{
				return Mathf.Abs(constraintErrorMargin);
			}

			set
			{
				constraintErrorMargin = Mathf.Abs(value);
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
			// Writes the wrapped value back, so TargetPosition reads in [0, size) after the first
			// frame.
			targetPosition = _controller.FitInBounds(targetPosition, true);

			Vector2 minBound = targetPosition - _controller.Bounds.size, maxBound = targetPosition + _controller.Bounds.size;
			// These are the signed moves from the current offset to each candidate. Because both
			// the offset and the target lie in [0, size), the lower candidate always lies below
			// the current offset and the upper candidate above it.
			Vector2 minFixed = minBound - _controller.Position,
				normFixed = targetPosition - _controller.Position,
				maxFixed = maxBound - _controller.Position;

			#region Constraints to Vertical and Horizontal Movement

			// A blocked candidate gets infinite distance so it loses the comparison below. Only
			// candidates that can lie in the blocked direction need checking, and moves within the
			// error margin still count as allowed.
			if (verticalConstraints == VerticalConstraints.ALLOW_ONLY_DOWN)
			{
				if (normFixed.y > ConstraintErrorMargin)
					normFixed.y = float.PositiveInfinity;

				if (maxFixed.y > ConstraintErrorMargin)
					maxFixed.y = float.PositiveInfinity;
			}
			else if (verticalConstraints == VerticalConstraints.ALLOW_ONLY_UP)
			{
				if (minFixed.y < -ConstraintErrorMargin)
					minFixed.y = float.PositiveInfinity;

				if (normFixed.y < -ConstraintErrorMargin)
					normFixed.y = float.PositiveInfinity;
			}

			if (horizontalConstraints == HorizontalConstraints.ALLOW_ONLY_LEFT)
			{
				if (normFixed.x > ConstraintErrorMargin)
					normFixed.x = float.PositiveInfinity;

				if (maxFixed.x > ConstraintErrorMargin)
					maxFixed.x = float.PositiveInfinity;
			}

			if (horizontalConstraints == HorizontalConstraints.ALLOW_ONLY_RIGHT)
			{
				if (minFixed.x < -ConstraintErrorMargin)
					minFixed.x = float.PositiveInfinity;

				if (normFixed.x < -ConstraintErrorMargin)
					normFixed.x = float.PositiveInfinity;
			}

			#endregion

			minFixed = new Vector2(Mathf.Abs(minFixed.x), Mathf.Abs(minFixed.y));
			normFixed = new Vector2(Mathf.Abs(normFixed.x), Mathf.Abs(normFixed.y));
			maxFixed = new Vector2(Mathf.Abs(maxFixed.x), Mathf.Abs(maxFixed.y));

			// Mathf.Lerp clamps this to 1, so a high speed or a long frame snaps straight to the
			// chosen position.
			float lerpProgress = lerpSpeed * Time.deltaTime;

			// Per axis, the target wins ties, then the lower candidate. For example, with width
			// 10, offset 9 and target 1, the distances are 8 to 1, 18 to -9 and 2 to 11, so it
			// eases toward 11. The controller wraps the offset once it passes 10.
			_controller.Position = new Vector2(Mathf.Lerp(_controller.Position.x, normFixed.x <= minFixed.x && normFixed.x <= maxFixed.x ? targetPosition.x :
				minFixed.x <= maxFixed.x ? minBound.x : maxBound.x, lerpProgress),
				Mathf.Lerp(_controller.Position.y, normFixed.y <= minFixed.y && normFixed.y <= maxFixed.y ? targetPosition.y :
				minFixed.y <= maxFixed.y ? minBound.y : maxBound.y, lerpProgress)
				);
		}

		#endregion

		#region Serialized Fields

		[Tooltip("Position to lerp to")]
		[SerializeField]
		private Vector2 targetPosition = Vector2.zero;

		[Tooltip("Position lerp speed")]
		[SerializeField]
		private float lerpSpeed = 8.0f;

		[Tooltip("Vertical constraints for the movement")]
		[SerializeField]
		private VerticalConstraints verticalConstraints;

		[Tooltip("Horizontal constraints for the movement")]
		[SerializeField]
		private HorizontalConstraints horizontalConstraints;

		[Tooltip("Allowed error margin for the constrained movement (if vertical/horizontal movement is constrained, " +
			"this amount of movement in 'blocked' direction will still be allowed)")]
		[SerializeField]
		private float constraintErrorMargin = 0.1f;

		#endregion

		#region Non-Serialized Fields

		[System.NonSerialized]
		LoopingSpriteController _controller;

		#endregion
	}
}
