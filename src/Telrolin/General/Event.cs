/*
 * Invokes a serialized UnityEvent either at once or after a delay run as a coroutine. Only one
 * "unique" delayed request is tracked, in invokeRoutine. A new unique request either cancels it or
 * is dropped, depending on overrideUnique. Non-unique delayed requests run independently, and only
 * CancellAllScheduledInvokes stops them.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.General {

	public class Event : MonoBehaviour {

		[Tooltip("Exposed UnityEvent, containing the actions")]
		[SerializeField]
		public UnityEvent unityEvent;

		[Tooltip("Default invoketion delay")]
		[SerializeField]
		public float defaultDelay;

		[System.NonSerialized]
		private IEnumerator invokeRoutine;

		public void Invoke (float delay, bool unique, bool overrideUnique = true) {

			//if unique is requested and there is already another same request ongoing
			if (unique && invokeRoutine != null) {
				//cancel, if requested
				if (overrideUnique)
					CancellUniqueInvoke();
				//exit, if old request has prioirty
				else
					return;
			}

			//invoking immedesitately or scheduling for later
			if (delay <= 0)
				unityEvent.Invoke();
			else {

				IEnumerator routine = InvokeEventDelayed(delay, unique);
				if (unique)
					invokeRoutine = routine;
				StartCoroutine(routine);
			}
		}

		/// <summary>
		/// The overloads without arguments use defaultDelay. A delay of zero or less invokes
		/// synchronously and leaves invokeRoutine untouched.
		/// </summary>
		public void Invoke () => Invoke(defaultDelay);

		public void Invoke (float delay) => Invoke(delay, false, false);

		public void InvokeUniqueIfNotInvoking () => InvokeUniqueIfNotInvoking(defaultDelay);

		public void InvokeUniqueIfNotInvoking (float delay) => Invoke(delay, true, false);

		public void InvokeUniqueOverride () => InvokeUniqueOverride(defaultDelay);

		public void InvokeUniqueOverride (float delay) => Invoke(delay, true, true);

		public void CancellUniqueInvoke () {

			if (invokeRoutine != null) {
				StopCoroutine(invokeRoutine);
				invokeRoutine = null;
			}
		}

		public void CancellAllScheduledInvokes () {
			StopAllCoroutines();
			invokeRoutine = null;
		}

		private IEnumerator InvokeEventDelayed (float delay, bool unique) {

			yield return new WaitForSeconds(delay);
			// This is cleared before invoking, so a listener that asks for a unique invoke is not
			// treated as still pending.
			if (unique)
				invokeRoutine = null;
			unityEvent.Invoke();
		}
	}
}
