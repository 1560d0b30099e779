/*
 * Spawns items at random points, optionally on a random timer. The random controllers pick an item
 * at random and pass it to the base class's Spawn or Spown along with a callback. Given the item,
 * the callback moves it to a random spawn point, and can copy that point's rotation and multiply
 * in its lossy scale. The time-interval spawners call these from a coroutine whose waits are drawn
 * from a FloatRange. The Spawn and Spown families are parallel copies built on SpawnControllerBase
 * and SpownControllerBase.
 */
using System.Collections;

using UnityEngine;

namespace Telrolin.General {

	public class AbstractRandomSpawnController : SpawnControllerBase {

		[Tooltip("Settings of AbstractRandomSpawnController")]
		[SerializeField]
		private SpawnItemSettings spawnItemSettings;

		// Clases announced to make [Serializable] visible in the editor
		[System.Serializable] private class SpawnItemSettings { public UnityEngine.Transform[] spawnPoints = new Transform[0]; public bool setPointRotation = true; public bool setPointScale = false; }

		public SpawnableItem Spawn (SpawnableItem[] spawnableItems) {
			
			// Returns null without spawning when there are no items or no spawn points. The point
			// is chosen inside the callback, separately for each item.
			if (spawnableItems.Length > 0 && spawnItemSettings.spawnPoints.Length > 0)
				return Spawn(spawnableItems[Random.Range(0, spawnableItems.Length)], (item) => {
					Transform p = spawnItemSettings.spawnPoints[Random.Range(0, spawnItemSettings.spawnPoints.Length)];
					item.transform.position = p.position;
					if (spawnItemSettings.setPointRotation)
						item.transform.rotation = p.rotation;
					// Vector3.Scale multiplies component by component, so a local scale of (1,2,1)
					// at a point with lossy scale (2,2,2) becomes (2,4,2).
					if (spawnItemSettings.setPointScale)
						item.transform.localScale = Vector3.Scale(item.transform.localScale, p.lossyScale);
				}, true);
			return null;
		}
	}

	public class AbstractRandomSpownController : SpownControllerBase {

		[Tooltip("Settings of AbstractRandomSpownController")]
		[SerializeField]
		private SpownItemSettings spownItemSettings;

		// Clases announced to make [Serializable] visible in the editor
		[System.Serializable] private class SpownItemSettings { public UnityEngine.Transform[] spownPoints = new Transform[0]; public bool setPointRotation = true; public bool setPointScale = false; }

		public SpownableItem Spown (SpownableItem[] spownableItems) {

			if (spownableItems.Length > 0 && spownItemSettings.spownPoints.Length > 0)
				return Spown(spownableItems[Random.Range(0, spownableItems.Length)], (item) => {
					Transform p = spownItemSettings.spownPoints[Random.Range(0, spownItemSettings.spownPoints.Length)];
					item.transform.position = p.position;
					if (spownItemSettings.setPointRotation)
						item.transform.rotation = p.rotation;
					if (spownItemSettings.setPointScale)
						item.transform.localScale = Vector3.Scale(item.transform.localScale, p.lossyScale);
				}, true);
			return null;
		}
	}

	public class RandomSpawnController : AbstractRandomSpawnController {

		[Tooltip("Items, that can be spowned")]
		[SerializeField]
		public SpawnableItem[] spawnableItems;

		public SpawnableItem Spawn () => Spawn(spawnableItems);
	}

	public class RandomSpownController : AbstractRandomSpownController {

		[Tooltip("Items, that can be spowned")]
		[SerializeField]
		public SpownableItem[] spownableItems;

		public SpownableItem Spown () => Spown(spownableItems);
	}

	public class RandomTimeIntervalSpawner : RandomSpawnController {

		[Tooltip("Settings of th RandomTimeIntervalSpawner")]
		[SerializeField]
		private Settings spawnTimeSettings = new Settings();

		[System.Serializable] private class Settings { [SerializeField] public FloatRange interval = new FloatRange(1f, 3f, FloatRange.ValueStrategy.RANDOM); [SerializeField] public bool startOnAwake = true; [SerializeField] public bool waitBeforeFirstSpawn = true; }

		/// <summary>
		/// started marks an active schedule. spawnDelay is the wait applied when the coroutine
		/// starts or restarts. nextSpawnTime is when the pending spawn is due.
		/// </summary>
		private bool started;
		private float spawnDelay;
		private float nextSpawnTime;

		public void Activate () {

			if (!started) {

				started = true;
				// With waitBeforeFirstSpawn off, the first spawn happens as soon as the coroutine
				// runs. Otherwise the first wait is drawn from interval, like every later wait.
				spawnDelay = spawnTimeSettings.waitBeforeFirstSpawn ? spawnTimeSettings.interval.Value : 0;
				nextSpawnTime = Time.time;

				// When the object is inactive, only the state is set here, and OnEnable starts the
				// coroutine later because started is true.
				if (gameObject.activeInHierarchy && enabled)
					StartCoroutine(SpawnCoroutine());
			}
		}

		/// <summary>
		/// Clearing started makes the next Activate draw a fresh first delay instead of resuming
		/// the time that was left.
		/// </summary>
		public void Deactivate () {

			StopAllCoroutines();
			started = false;
		}

		private void Start () {

			if (spawnTimeSettings.startOnAwake)
				Activate();
		}

		private void OnEnable () {

			if (started)
				StartCoroutine(SpawnCoroutine());
		}

		private void OnDisable () {

			if (started) {

				StopAllCoroutines();
				// This keeps the time left until the pending spawn so that re-enabling resumes the
				// countdown. For example, a spawn due at 10.0 with a disable at 8.5 leaves 1.5
				// seconds.
				spawnDelay = Mathf.Max(nextSpawnTime - Time.time, 0);
			}
		}

		private IEnumerator SpawnCoroutine () {

			nextSpawnTime = Time.time + spawnDelay;
			yield return new WaitForSeconds(spawnDelay);
			while (true) {

				Spawn();

				// A new interval is drawn after every spawn. With the default RANDOM range, each
				// wait falls between 1 and 3 seconds.
				float interval = spawnTimeSettings.interval.Value;
				nextSpawnTime = Time.time + interval;
				yield return new WaitForSeconds(interval);
			}
		}
	}

	public class RandomTimeIntervalSpowner : RandomSpownController {

		[Tooltip("Settings of th RandomTimeIntervalSpowner")]
		[SerializeField]
		private Settings spownTimeSettings = new Settings();

		[System.Serializable] private class Settings { [SerializeField] public FloatRange interval = new FloatRange(1f, 3f, FloatRange.ValueStrategy.RANDOM); [SerializeField] public bool startOnAwake = true; [SerializeField] public bool waitBeforeFirstSpown = true; }

		private bool started;
		private float spownDelay;
		private float nextSpownTime;

		public void Activate () {

			if (!started) {

				started = true;
				// The scheduling is the same as in RandomTimeIntervalSpawner, but it drives Spown
				// instead of Spawn.
				spownDelay = spownTimeSettings.waitBeforeFirstSpown ? spownTimeSettings.interval.Value : 0;
				nextSpownTime = Time.time;

				if (gameObject.activeInHierarchy && enabled)
					StartCoroutine(SpownCoroutine());
			}
		}

		public void Deactivate () {

			StopAllCoroutines();
			started = false;
		}

		private void Start () {

			if (spownTimeSettings.startOnAwake)
				Activate();
		}

		private void OnEnable () {

			if (started)
				StartCoroutine(SpownCoroutine());
		}

		private void OnDisable () {

			if (started) {

				StopAllCoroutines();
				spownDelay = Mathf.Max(nextSpownTime - Time.time, 0);
			}
		}

		private IEnumerator SpownCoroutine () {

			nextSpownTime = Time.time + spownDelay;
			yield return new WaitForSeconds(spownDelay);
			while (true) {

				Spown();

				float interval = spownTimeSettings.interval.Value;
				nextSpownTime = Time.time + interval;
				yield return new WaitForSeconds(interval);
			}
		}
	}
}
