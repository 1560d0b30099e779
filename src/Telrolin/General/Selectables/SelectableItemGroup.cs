using System.Collections.Generic;
using Telrolin.General.Purchasing;
using UnityEngine;

namespace Telrolin.General.Selectables
{
	/// <summary>
	/// A group of items of which one is selected; listeners are told of selections and previews.
	/// </summary>
	public class SelectableItemGroup : MonoBehaviour
	{
		#region Public Behaviours

		public void Subscribe(IListener listener)
		{
			if (listener != null && !_listeners.Contains(listener))
				_listeners.Add(listener);
		}

		public void Unsubscribe(IListener listener)
		{
			_listeners.Remove(listener);
		}

		// Makes index the current selection and tells the listeners
		public void Select(int index)
		{
			int previous = selection;
			selection = index;

			// A copy is walked, so listeners may unsubscribe while being told.
			foreach (IListener listener in _listeners.ToArray())
				listener.Selected(this, selection, previous);
		}

		// Tells the listeners that index is being previewed; the selection stays
		public void Preview(int index)
		{
			foreach (IListener listener in _listeners.ToArray())
				listener.Preview(this, index, selection);
		}

		public interface IListener
		{
			void Selected(SelectableItemGroup group, int currentSelection, int previousSelection);
			void Preview(SelectableItemGroup group, int previewSelection, int currentSelection);
		}

		#endregion

		#region Serialized Fields

		[Tooltip("Index of the item selected at start")]
		[SerializeField]
		private int selection;

		#endregion

		#region Non-Serialized Fields

		[System.NonSerialized]
		private List<IListener> _listeners = new List<IListener>();

		#endregion
	}

	/// <summary>
	/// A selectable group of purchasable items.
	/// </summary>
	public class SelectablePurchaseGroup : SelectableItemGroup
	{
		public PurchasableItem this[int index] => items[index];

		[Tooltip("Items of the group, in selection order")]
		[SerializeField]
		private PurchasableItem[] items = new PurchasableItem[0];
	}
}
