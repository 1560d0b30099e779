using System;

using UnityEngine;

namespace Telrolin.General {

	/// <summary>
	/// The component that a spawnable prefab carries.
	/// </summary>
	public class SpawnableItem : MonoBehaviour {
	}

	/// <summary>
	/// Base of spawners: makes copies of spawnable prefabs.
	/// </summary>
	public class SpawnControllerBase : MonoBehaviour {

		/// <summary>
		/// Instantiates a copy of the prefab, runs setup on it while it is still inactive, activates
		/// it when asked and returns it.
		/// </summary>
		public SpawnableItem Spawn (SpawnableItem prefab, Action<SpawnableItem> setup, bool activate) {

			// The prefab is switched off for the copy, so the copy wakes only after setup.
			GameObject source = prefab.gameObject;
			bool wasActive = source.activeSelf;
			if (wasActive)
				source.SetActive(false);
			SpawnableItem item = Instantiate(prefab);
			if (wasActive)
				source.SetActive(true);

			setup?.Invoke(item);
			if (activate)
				item.gameObject.SetActive(true);
			return item;
		}
	}

	/// <summary>
	/// A SpawnableItem under the misspelt name.
	/// </summary>
	public class SpownableItem : SpawnableItem {
	}

	/// <summary>
	/// SpawnControllerBase under the misspelt name; Spown hands on to Spawn.
	/// </summary>
	public class SpownControllerBase : SpawnControllerBase {

		public SpownableItem Spown (SpownableItem prefab, Action<SpownableItem> setup, bool activate) {

			return (SpownableItem) Spawn(prefab, (item) => setup?.Invoke((SpownableItem) item), activate);
		}
	}
}
