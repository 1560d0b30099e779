/*
 * Collects Animator components from this object and its children, so that one UnityEvent call can
 * set a trigger or parameter on all of them, or rebind them all. The list is built on first use
 * through Animators, or rebuilt by Refetch. Children added later are missed until Refetch is
 * called. Enabling or disabling this component enables or disables each collected Animator.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Telrolin.General {

	public class ChildAnimators : MonoBehaviour {

		[Tooltip("If true, animator attached to the parent will be used as well")]
		[SerializeField]
		private bool useParentAnimator = true;

		[Tooltip("If true, animators from the childeren of the childeren of transform (recursively, to full depth) will be picked as well")]
		[SerializeField]
		private bool fetchAnimatorsRecursively;

		[System.NonSerialized]
		private List<Animator> _animators;

		/// <summary>
		/// Adds animators from the specified transform to _animators list
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="getFromSelf"></param>
		/// <param name="getFromChildren"></param>
		private void AddFrom (Transform transform, bool getFromSelf, bool getFromChildren) {

			if (getFromSelf) {

				Animator animator = transform.GetComponent<Animator>();
				if (animator != null)
					_animators.Add(animator);
			}

			if (getFromChildren) {

				// A child's own Animator is always taken. fetchAnimatorsRecursively decides
				// whether that child's children are searched too, so with it off only direct
				// children are searched.
				for (int i = 0; i < transform.childCount; i++)
					AddFrom(transform.GetChild(i), true, fetchAnimatorsRecursively);
			}
		}

		private List<Animator> Animators {
			get {
				if (_animators == null)
					Refetch();
				return _animators;
			}
		}

		/// <summary>
		/// Refetches animators
		/// </summary>
		public void Refetch () {

			_animators = new List<Animator>();
			// Children of the root are always searched. useParentAnimator only decides whether
			// this object's own Animator is included.
			AddFrom(transform, useParentAnimator, true);
		}

		/*
		 * Methods to be called via UnityEvents
		 */

		public void SetTrigger (string name) {

			// Entries are null-checked because an Animator collected earlier may have been
			// destroyed since. Animators that are inactive or disabled are skipped.
			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null && Animators[i].isActiveAndEnabled)
					Animators[i].SetTrigger(name);
		}

		public void ResetTrigger (string name) {

			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null && Animators[i].isActiveAndEnabled)
					Animators[i].ResetTrigger(name);
		}

		public void SetFloat (string name, float value) {

			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null && Animators[i].isActiveAndEnabled)
					Animators[i].SetFloat(name, value);
		}

		public void SetInteger (string name, int value) {

			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null && Animators[i].isActiveAndEnabled)
					Animators[i].SetInteger(name, value);
		}

		public void SetBool (string name, bool value) {

			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null && Animators[i].isActiveAndEnabled)
					Animators[i].SetBool(name, value);
		}

		/*
		 * Enabling/disabling ChildAnimators enables and disables all the animators towards which it has references
		 */

		private void OnEnable () {

			// Reading Animators here can trigger the first fetch, so the list exists before any
			// UnityEvent call is made.
			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null)
					Animators[i].enabled = true;
		}

		private void OnDisable () {

			for (int i = 0; i < Animators.Count; i++)
				if (Animators[i] != null)
					Animators[i].enabled = false;
		}

		public void Rebind () {

			for (int i = 0; i < Animators.Count; i++)
				if(Animators[i] != null && Animators[i].isActiveAndEnabled)
					Animators[i].Rebind();
		}
	}
}
