/*
 * Wraps an owner GameObject together with a component of type T on it. Component looks the
 * component up with GetComponent the first time it is read while null, and keeps the result.
 * Assigning a different owner clears the stored component, so the next read searches the new
 * owner. The non-generic subclasses fix T so that the wrapper can be serialized, and the implicit
 * conversion lets a wrapper be passed where a T is expected.
 */
using System;

using UnityEngine;

namespace Telrolin.General {

	[Serializable]
	public class AttachedComponent<T> where T : UnityEngine.Component {

		[Tooltip("Owner object of the component")]
		[SerializeField]
		private UnityEngine.GameObject owner;

		[Tooltip("Attached component")]
		[SerializeField]
		private T component;

		public GameObject Owner {
			get => owner;
			set {
				if (owner != value) {
					owner = value;
					component = default(T);
				}
			}
		}

		public GameObject OptionalOwner { set { if (Owner == null) Owner = value; } }

		public MonoBehaviour OwnerScript { set { Owner = value.gameObject; } }

		public MonoBehaviour OptionalOwnerScript { set { if (Owner == null) OwnerScript = value; } }

		public T Component {
			get {
				if (component == null && Owner != null)
					component = Owner.GetComponent<T>();
				return component;
			}
			set => component = value;
		}

		public AttachedComponent (GameObject owner = null, T entity = default(T)) {

			Owner = owner;
			// This must come after the Owner assignment, because the Owner setter clears the
			// component field whenever the owner changes.
			component = entity;
		}

		public AttachedComponent (MonoBehaviour ownerBehaviour, T entity = default(T)) {

			Owner = ownerBehaviour.gameObject;
			component = entity;
		}

		public static implicit operator T (AttachedComponent<T> component) => component.Component;
	}

	[Serializable]
	public class AttachedRigidbody : AttachedComponent<Rigidbody> { }

	[Serializable]
	public class AttachedRigidbody2D : AttachedComponent<Rigidbody2D> { }

	[Serializable]
	public class AttachedCollider : AttachedComponent<Collider> { }

	[Serializable]
	public class AttachedCollider2D : AttachedComponent<Collider2D> { }

	[Serializable]
	public class AttachedAnimator : AttachedComponent<Animator> { }
}
