/*
 * Transfers a target transform's motion onto the sibling LoopingSpriteController. After each
 * physics step, the target's movement on the chosen axes is undone by putting it back at its
 * starting coordinate, and the controller is moved by that same correction. The target therefore
 * stays fixed on stolen axes while the looped sprites move the opposite way. One target is tracked
 * at a time: StealFrom replaces it and Stop ends it.
 */
using System.Collections;
using UnityEngine;

namespace Telrolin.General.LoopingSprites
{
	[RequireComponent(typeof(LoopingSpriteController))]
	public class LoopingSpriteMovementSteal : MonoBehaviour
	{
		#region Members

		public bool StealX
		{
			get
			{
				return stealX;
			}
			
			set
			{
				stealX = value;
			}
		}

		public bool StealY
		{
			get
			{
				return stealY;
			}

			set
			{
				stealY = value;
			}
		}

		#endregion

		#region Behaviours

		public void StealFrom(Transform transform)
		{
			// StopCoroutine is given the same enumerator that StartCoroutine received, so the
			// previous routine stops before a new one begins.
			if (_stealRoutine != null)
				StopCoroutine(_stealRoutine);

			if (transform != null)
			{
				StartCoroutine(_stealRoutine = StealRoutine(transform));
			}
			else
				_stealRoutine = null;
		}

		public void Stop()
		{
			StealFrom(null);
		}

		// Routine that steals selected transform's movement
		private IEnumerator StealRoutine(Transform transform)
		{
			Vector2 startPosition = transform.position;
			LoopingSpriteController controller = GetComponent<LoopingSpriteController>();

			while (true)
			{
				yield return new WaitForFixedUpdate();

				// For example, with stealX set and a start x of 0, a target that drifted to x 0.3
				// yields Move(-0.3, 0) and is reset to x 0. Axes that are not stolen keep the
				// target's current value and produce no movement.
				Vector2 fittedPosition = new Vector2(stealX ? startPosition.x : transform.position.x, StealY ? startPosition.y : transform.position.y);

				controller.Move(fittedPosition - (Vector2)transform.position);
				transform.position = fittedPosition;
			}
		}

		#endregion

		#region Serialized Fields

		[Tooltip("If ticked, the component will steal target's horizontal movement")]
		[SerializeField]
		private bool stealX;

		[Tooltip("If ticked, the component will steal target's vertical movement")]
		[SerializeField]
		private bool stealY;

		#endregion

		#region Non-Serialized Fields

		[System.NonSerialized]
		private IEnumerator _stealRoutine;

		#endregion
	}
}
