/*
 * On a collision with something on collisionLayers, fires onCollision at once and schedules a
 * reset after delay. The reset calls ResetItem on every listed item and then raises onReset.
 * _invoked blocks further triggers until the reset completes or Cancel is called.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.General {

	public class ResetOnCollision : MonoBehaviour {

		[Tooltip("Items to reset")]
		[SerializeField]
		public ResettableItem[] resettables;

		[Tooltip("Delay before resetting")]
		[SerializeField]
		public float delay = 1;

		[Tooltip("Critical collision layers (resets on these)")]
		[SerializeField]
		public LayerMask collisionLayers = 0;

		[Tooltip("Event to be invoked, when collison starts")]
		[SerializeField]
		public UnityEvent onCollision;

		[Tooltip("Event to be called right after reset")]
		[SerializeField]
		public UnityEvent onReset;

		private bool _invoked;
		private float _resetTime;

		public void Invoke () {

			if (!_invoked) {

				_invoked = true;
				onCollision.Invoke();

				_resetTime = Time.time + delay;
				if (isActiveAndEnabled)
					StartCoroutine(ResetRoutine(delay));
			}
		}

		public void Cancel () {

			if (_invoked) {
				StopAllCoroutines();
				_invoked = false;
			}
		}

		private void OnCollisionEnter2D (Collision2D collision) {

			// A collider on layer 8 gives the bit 1 << 8 = 256, which is tested against the mask.
			if (((1 << collision.collider.gameObject.layer) & collisionLayers) != 0)
				Invoke();
		}

		private IEnumerator ResetRoutine (float time) {

			yield return new WaitForSeconds(Mathf.Max(time, 0));

			for (int i = 0; i < resettables.Length; i++)
				resettables[i].ResetItem();

			onReset.Invoke();

			_invoked = false;
		}

		private void OnEnable () {

			// Disabling stops the routine but keeps _invoked, so enabling resumes with the time
			// left until _resetTime. An overdue value is clamped to zero.
			if (_invoked)
				StartCoroutine(ResetRoutine(_resetTime - Time.time));
		}

		private void OnDisable () {

			StopAllCoroutines();
		}
	}
}
