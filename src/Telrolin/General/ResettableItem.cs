/*
 * Subclasses set themselves up in InitItem, which Awake calls, and implement ResetItem.
 */
using UnityEngine;

namespace Telrolin.General {

	public abstract class ResettableItem : MonoBehaviour {

		public abstract void InitItem ();

		public abstract void ResetItem ();

		private void Awake () {

			//initializing the object
			InitItem();
		}
	}
}
