/*
 * Toggles a 2D body between baseCollider and a ragdoll built from the Rigidbody2D components under
 * ragdollRoot, setting their enabled and simulated flags in opposite directions. Every switch
 * first puts the bodies back to the local pose recorded on the first call and zeroes their
 * velocities. InitItem, called from Awake, records that pose. ResetItem repeats InitItem.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Telrolin.General {

	public class RagdollSwitch2D : ResettableItem {

		[Tooltip("If true, the body will become a ragdoll on Awake")]
		[SerializeField]
		private bool ragdollOnStart;

		[Tooltip("(Optional) Collider of the non-ragdoll variant (will be turned off, when ragdoll is on and vice versa)")]
		[SerializeField]
		private Collider2D baseCollider;

		[Tooltip("Root of the ragdoll bones")]
		[SerializeField]
		private GameObject ragdollRoot;

		private Rigidbody2D[] _ragdollComponents;

		private bool _ragdollOn;

		private List<InitialState> initialStates = new List<InitialState>();

		private class InitialState {

			private Rigidbody2D rigidbody;
			private Vector3 position;
			private Vector3 eulerAngles;
			private Vector3 scale;

			public InitialState (Rigidbody2D body) {

				rigidbody = body;

				Transform transform = rigidbody.transform;

				position = transform.localPosition;
				eulerAngles = transform.localEulerAngles;
				scale = transform.localScale;
			}

			public void Restore () {

				Transform transform = rigidbody.transform;

				transform.localPosition = position;
				transform.localEulerAngles = eulerAngles;
				transform.localScale = scale;

				rigidbody.velocity = Vector2.zero;
				rigidbody.angularVelocity = 0;

			}
		}

		private Rigidbody2D[] RagdollComponents {
			get {
				if (_ragdollComponents == null && ragdollRoot != null)
					_ragdollComponents = ragdollRoot.GetComponentsInChildren<Rigidbody2D>(true);
				return _ragdollComponents;
			}
		}

		private void RestoreInitialState () {

			// The first call only records each body's local transform, and every later call
			// restores those records. So the first call must happen while the bodies are in their
			// starting pose.
			if (initialStates.Count == 0) {

				for (int i = 0; i < RagdollComponents.Length; i++)
					initialStates.Add(new InitialState(RagdollComponents[i]));

			} else {

				for (int i = 0; i < initialStates.Count; i++)
					initialStates[i].Restore();
			}
		}

		private void ActivateRagdoll () {

			RestoreInitialState();

			if (baseCollider != null)
				baseCollider.enabled = !_ragdollOn;

			for (int i = 0; i < RagdollComponents.Length; i++)
				RagdollComponents[i].simulated = _ragdollOn;
		}

		public bool RagdollOn {
			get => _ragdollOn;
			set {
				if (value != _ragdollOn) {
					_ragdollOn = value;
					ActivateRagdoll();
				}
			}
		}

		public override void InitItem () {
			
			RestoreInitialState();
			// The field is set directly, bypassing the equality check in RagdollOn, so
			// ActivateRagdoll runs even when the state is unchanged.
			_ragdollOn = ragdollOnStart;
			ActivateRagdoll();
		}

		public override void ResetItem () => InitItem();
	}
}
