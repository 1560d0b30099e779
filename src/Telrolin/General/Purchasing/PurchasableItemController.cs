using Telrolin.General.Selectables;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Telrolin.General.Purchasing
{
	public class PurchasableItemController : MonoBehaviour, SelectableItemGroup.IListener, PurchasableItem.Ilistener
	{
		#region Public Behaviours

		public bool Purchased => item != null && item.Purchased;

		public void TryPurchase()
		{
			if (item == null)
				return;

			PurchasableItem.PurchaseStatus purchaseStatus = item.TryPurchase();

			// With listen on, the item's own callbacks already fire the events and refresh views,
			// so firing them here as well would double every event.
			if (!listen)
			{
				switch (purchaseStatus)
				{
					case PurchasableItem.PurchaseStatus.ALREADY_PURCHASED:
						onAlreadyPurchased.Invoke();
						break;

					case PurchasableItem.PurchaseStatus.PURCHASE_SUCCESS:
						onPurchase.Invoke();
						break;

					case PurchasableItem.PurchaseStatus.PURCHASE_FAIL:
						onPurchaseFail.Invoke();
						break;
				}

				// Views are refreshed after the events, so handlers run while the old visuals are
				// still shown.
				ShowViews();
			}
		}

		public int Cost => item == null ? 0 : item.Cost;

		public PurchasableItem Item
		{
			set
			{
				// Unsubscribe from listening, if needed
				if (item != null && listen)
					item.RemoveListener(this);

				item = value;

				if (item != null)
				{
					// Subscribe to listening
					if (listen)
						item.AddListener(this);

					// Show views according to the set item
					ShowViews();

					// If we have anything to subscribe some actions to, do so here
					(item.Purchased ? onAttachPurchased : onAttachNonPurchased).Invoke();

					// If cost view is present, set it to the appropriate value
					if (costView != null)
						costView.text = item.Cost.ToString();
				}	
			}
		}

		#endregion

		#region Unity Methods

		private void Awake()
		{
			// This is to force the .set method to get called only if item is not null
			Item = item;

			// This component can also listen to some item group, and act on the SELECTED events to set Item appropriately
			// This can be used together with the SelectablePurchaseGroup feature
			if (pickFromGroup.group != null)
				pickFromGroup.group.Subscribe(this);
		}

		private void OnDestroy()
		{
			// Clearing through the setter unsubscribes from the item, which is a ScriptableObject
			// and can outlive this component.
			Item = null;

			// This component unsubscribes from the group, if needed...
			if (pickFromGroup.group != null)
				pickFromGroup.group.Unsubscribe(this);
		}

		#endregion

		#region Internal Behaviours

		// Show purchasedView, if item gets posessed; show nonPurchasedView, if item is not posessed
		private void ShowViews()
		{
			// Referenceless
			if (item == null)
				return;

			// Purchased view
			if (purchasedView != null)
				purchasedView.SetActive(item.Purchased);

			// Non-purchased view
			if (nonPurchasedView != null)
				nonPurchasedView.SetActive(!item.Purchased);
		}

		#endregion

		#region Selection Methods

		public void Selected(SelectableItemGroup group, int currentSelection, int previousSelection)
		{
			// Only selections from the configured group are acted on; events from other groups are
			// ignored.
			if (pickFromGroup.subscribeToSelection && group == pickFromGroup.group)
				Item = pickFromGroup.group[currentSelection];
		}

		public void Preview(SelectableItemGroup group, int previewSelection, int currentSelection)
		{
			if (pickFromGroup.subscribeToPreviews && group == pickFromGroup.group)
				Item = pickFromGroup.group[previewSelection];
		}

		#endregion

		#region Listener Implementation

		public void AlreadyPurchased(PurchasableItem item)
		{
			onAlreadyPurchased.Invoke();
			ShowViews();
		}

		public void PurchaseSuccess(PurchasableItem item)
		{
			onPurchase.Invoke();
			ShowViews();
		}

		public void PurchaseFail(PurchasableItem item)
		{
			onPurchaseFail.Invoke();
			ShowViews();
		}

		#endregion

		#region Serialized Fields

		[Tooltip("Default value for adapted item")]
		[SerializeField]
		private PurchasableItem item;

		[Tooltip("If true, events will be listened to even when they are not invoked by this item's methods")]
		[SerializeField]
		private bool listen = true;

		[Tooltip("Optional cost view for the item")]
		[SerializeField]
		private Text costView;

		[Tooltip("Visual of the purchased item (visible, when the item is present)")]
		[SerializeField]
		private GameObject purchasedView;
		
		[Tooltip("Visual of the non-purchased item (visible, when the item is abscent)")]
		[SerializeField]
		private GameObject nonPurchasedView;

		[Tooltip("Event, invoked when the item gets purchased")]
		[SerializeField]
		private UnityEvent onPurchase;

		[Tooltip("Event, invoked when the item purchase attempt fails")]
		[SerializeField]
		private UnityEvent onPurchaseFail;

		[Tooltip("Event, invoked when there's a purchase attempt and the item is already purchased")]
		[SerializeField]
		private UnityEvent onAlreadyPurchased;

		[Tooltip("Event, invoked when the set item starts off purchased")]
		[SerializeField]
		private UnityEvent onAttachPurchased;

		[Tooltip("Event, invoked when the set item starts off non-purchased")]
		[SerializeField]
		private UnityEvent onAttachNonPurchased;

		[Tooltip("Optional SelectablePurchaseGroup settings, that helps with swapping out visuals on the same object when selection/preview changes")]
		[SerializeField]
		private Group pickFromGroup = new Group();

		// Contains info on optional SelectableItemGroup operations
		[Serializable] private class Group
		{
			[Tooltip("Group to get subscribed to (optional; leave this blank, to make the item independent from any group)")]
			[SerializeField]
			public SelectablePurchaseGroup group;

			[Tooltip("If group is not null and this is set to true, Item will be set on every preview")]
			[SerializeField]
			public bool subscribeToPreviews;

			[Tooltip("If group is not null and this is set to true, Item will be set on every selection")]
			[SerializeField]
			public bool subscribeToSelection = true;
		}

		#endregion
	}
}
