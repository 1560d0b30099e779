using Telrolin.ComputerMagic;
using Telrolin.General.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.General.Purchasing
{
	/// <summary>
	/// Owned state is kept in PlayerPrefs under stateKeyInPlayerPrefs, so each asset needs its own
	/// key or items will share ownership.
	/// </summary>
	[CreateAssetMenu(menuName = "Telrolin/General/Purchasing/Purchasable Item", fileName = "Item")]
	public class PurchasableItem : ScriptableObject
	{
		#region DIY Logic

		// Returns status of the purchase attempt
		public PurchaseStatus TryPurchase()
		{
			// If item is already purchased
			if (Purchased)
			{
				MapOnListeners(delegate (Ilistener listener)
				{
					listener.AlreadyPurchased(this);
				});

				// Listeners are told before the status is returned, so a caller that also handles
				// the status sees the outcome twice unless it picks one channel.
				return PurchaseStatus.ALREADY_PURCHASED;
			}

			// Try to trigger adjustment
			if (Points.Adjust(-cost))
			{
				// Purchase!
				_purchased = true;
				// Only the cached flag and PlayerPrefs change here; the serialized 'purchased'
				// field stays as the default for devices with no stored value.
				PlayerPrefs.SetInt(PlayerPrefsKey, 1);

				MapOnListeners(delegate (Ilistener listener)
				{
					listener.PurchaseSuccess(this);
				});
				
				return PurchaseStatus.PURCHASE_SUCCESS;
			}

			// Fail!
			MapOnListeners(delegate (Ilistener listener)
			{
				listener.PurchaseFail(this);
			});
			
			return PurchaseStatus.PURCHASE_FAIL;
		}

		public int Cost => cost;
		
		// Status type of the purchase attempt
		public enum PurchaseStatus
		{
			ALREADY_PURCHASED,
			PURCHASE_SUCCESS,
			PURCHASE_FAIL
		}

		#endregion

		#region Listener Subscription / Unsubscription

		public void AddListener(Ilistener listener)
		{
			if (listener != null && !_listeners.Contains(listener))
				_listeners.Add(listener);
		}
		
		public void RemoveListener(Ilistener listener)
		{
			if (listener != null && _listeners.Contains(listener))
				_listeners.Remove(listener);
		}

		// Helper function used to invoke same function in all of the listeners
		private void MapOnListeners(ListenerMapper mapper)
		{
			// Used for garbage collection of nulls
			List<Ilistener> nulls = null;

			// Send 'em deeber!
			foreach (Ilistener listener in _listeners)
			{
				// The interface-typed != only checks the reference; a destroyed Unity object equals
				// null through its Equals, so subscribers destroyed without unsubscribing get pruned.
				if (listener != null && !listener.Equals(null))
					mapper(listener);
				else
				{
					if (nulls == null)
						nulls = new List<Ilistener>();

					nulls.Add(listener);
				}
			}

			// Remove nulls...
			if (nulls != null)
			{
				// ...if we find any
				for (int i = 0; i < nulls.Count; i++)
					_listeners.Remove(nulls[i]);
			}
		}

		// Used in MapOnListeners to simplify function mapping
		private delegate void ListenerMapper(Ilistener listener);

		// Listener interface; if we have anything that should listen to purchase results, should use this
		public interface Ilistener
		{
			void AlreadyPurchased(PurchasableItem item);
			void PurchaseSuccess(PurchasableItem item);
			void PurchaseFail(PurchasableItem item);
		}

		#endregion

		#region Stored Purchase State

		[Tooltip("Set this one to true, if you want to start off with this item already bought")]
		[SerializeField]
		private bool purchased;

		[System.NonSerialized]
		private bool _initialized;

		[System.NonSerialized]
		private bool _purchased;

		private const string PLAYER_PREFS_PREFIX = "PurchasableItem: ";
		private string PlayerPrefsKey => PLAYER_PREFS_PREFIX + stateKeyInPlayerPrefs;

		private void Initialize()
		{
			if (_initialized)
				return;

			// A stored value wins over the inspector default; the default is used only when the
			// key has never been written on this device.
			_purchased = PlayerPrefs.GetInt(PlayerPrefsKey, purchased ? 1 : 0) == 1;

			_initialized = true;
		}

		public bool Purchased
		{
			get
			{
				Initialize();

				return _purchased;
			}
		}

		#endregion

		#region Serialized Fields

		[Tooltip("Cost of the item")]
		[SerializeField]
		private int cost = 100;

		[Tooltip("Item identifier in all of the purchasable items")]
		[SerializeField]
		private string stateKeyInPlayerPrefs = Telrolin.General.Utils.Random.GenerateKey(64);

		#endregion

		#region Non-Serialized Fields

		/// <summary>
		/// Not serialized, so subscribers are never written to the asset.
		/// </summary>
		[System.NonSerialized]
		private HashSet<Ilistener> _listeners = new HashSet<Ilistener>();

		#endregion
	}
}
