/*
 * Scrolls a set of sprite objects inside a rectangular loop region, moving any object that fully
 * leaves one side back in on the opposite side. The object list and region are built lazily by
 * Initialize on the first Move, FitInBounds or Bounds call, and they stay cached until Rebind
 * clears them. Every movement call here, including the Position setters, MoveX, MoveY and
 * ResetSprites, ends in Move. Move shifts all objects by the delta reduced modulo the region size
 * and keeps _position as a wrapped offset. FitInBounds does the modulo arithmetic that Move and
 * the other looping components rely on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.General.LoopingSprites
{
	public class LoopingSpriteController : MonoBehaviour
	{
		#region Public Members

		/// <summary>
		/// Drops the cached objects and bounds so the next call rebuilds them. It zeroes the offset
		/// without moving any object, so the new zero is wherever the objects are now.
		/// </summary>
		public void Rebind()
		{
			_objects = null;
			_position = Vector2.zero;
		}

		/// <summary>
		/// Moves objects back by the current wrapped offset, which undoes all movement since
		/// initialization or the last Rebind, modulo the loop size.
		/// </summary>
		public void ResetSprites()
		{
			// Position it back to zero
			Position = Vector2.zero;
		}

		public Vector2 Position
		{
			get
			{
				return _position;
			}
			
			set
			{
				// The getter returns the wrapped offset, so += on Position moves by exactly the
				// added amount. For example, with width 10, offset 8 and +5, this calls Move(5)
				// and the new offset is 3.
				Move(value - _position);
			}
		}

		public float PositionX
		{
			get
			{
				return _position.x;
			}

			set
			{
				MoveX(value - _position.x);
			}
		}

		public float PositionY
		{
			get
			{
				return _position.y;
			}

			set
			{
				MoveY(value - _position.y);
			}
		}

		public void MoveX(float delta)
		{
			Move(new Vector2(delta, 0));
		}

		public void MoveY(float delta)
		{
			Move(new Vector2(0, delta));
		}

		public void Move(Vector2 delta)
		{
			Initialize();

			// A zero or negative size on either axis disables movement: nothing moves and
			// _position stays unchanged. This happens, for example, when autoBound finds no
			// sprites and no offsets widen the region.
			if (_bounds.size.y <= 0 || _bounds.size.x <= 0)
				return;

			Vector2 minBound = _bounds.min, maxBound = _bounds.max;

			// Reduces delta modulo the size while keeping its sign, so a move of 25 in a 10-wide
			// region shifts objects by 5. The loop fix below shifts an object by at most one
			// region width per axis.
			delta = FitInBounds(delta, false);

			for (int i = 0; i < _objects.Length; i++)
			{
				_objects[i].Transform.position += (Vector3)delta;

				// Looping fix
				Rect boundRect = _objects[i].Bounds; // Look up current bounds
				Vector2 boundMin = boundRect.min, boundMax = boundRect.max;
				Vector3 loopFix = Vector3.zero;

				// An object wraps only once it has fully left the region. If its right edge is
				// past the left side, it goes one width right; if its left edge is past the right
				// side, it goes one width left. An object still overlapping an edge is left alone.
				if (boundMax.x < minBound.x)
					loopFix.x = _bounds.size.x;
				else if (boundMin.x > maxBound.x)
					loopFix.x = -_bounds.size.x;

				// The same rule applies vertically and independently, so an object can wrap on
				// both axes in one call.
				if (boundMax.y < minBound.y)
					loopFix.y = _bounds.size.y;
				else if (boundMin.y > maxBound.y)
					loopFix.y = -_bounds.size.y;

				// Applying the fix...
				_objects[i].Transform.position += loopFix;
			}

			// Accumulates into the wrapped offset, which is kept in [0, size) per axis. The
			// Position getters and the other looping components read this offset.
			_position = FitInBounds(_position + delta, true);
		}

		public Rect Bounds
		{
			get
			{
				Initialize();
				
				return _bounds;
			}
		}

		/// <summary>
		/// Truncating division leaves a remainder with the input's sign. For example, with width 10
		/// and x = -23, (int)(-2.3) is -2, so the result is -23 + 20 = -3, which positiveOnly turns
		/// into 7. An axis whose size is zero or less yields 0.
		/// </summary>
		public Vector2 FitInBounds(Vector2 vector, bool positiveOnly = true)
		{
			Initialize();

			Vector2 resultVector = new Vector2(
				_bounds.size.x > 0 ? vector.x - (_bounds.size.x * (int)(vector.x / _bounds.size.x)) : 0,
				_bounds.size.y > 0 ? vector.y - (_bounds.size.y * (int)(vector.y / _bounds.size.y)) : 0
				);

			if (positiveOnly && resultVector.x < 0)
				resultVector.x += _bounds.size.x;

			if (positiveOnly && resultVector.y < 0)
				resultVector.y += _bounds.size.y;

			return resultVector;
		}

		#endregion

		#region Initialization

		// Collects the looped objects and calculates the looping boundaries (only once, until Rebind is called)
		private void Initialize()
		{
			// A non-null _objects marks the cache as built, and only Rebind resets it.
			if (_objects != null)
				return;

			// Unique set of the objects to loop
			HashSet<Transform> transforms = new HashSet<Transform>();

			// Nulls and duplicates are skipped, and children already listed are not added again,
			// so each transform moves once per Move.
			for (int i = 0; i < objects.Length; i++)
			{
				if (objects[i] != null && !transforms.Contains(objects[i]))
					transforms.Add(objects[i]);
			}

			if (pickAllChildObjects)
			{
				// Only direct children are taken. Deeper descendants ride along with their parent
				// and affect bounds only through includeChildSpritesInAutoBound.
				for (int i = 0; i < transform.childCount; i++)
				{
					if (!transforms.Contains(transform.GetChild(i)))
						transforms.Add(transform.GetChild(i));
				}
			}

			_objects = new BoundedObject[transforms.Count];

			int index = 0;

			foreach (Transform trans in transforms)
			{
				_objects[index] = new BoundedObject(trans, includeHiddenSpritesInAutoBound, includeChildSpritesInAutoBound);
				index++;
			}

			// The region is captured once, in world space, from the objects' positions at this
			// moment, and it does not follow later movement.
			if (autoBound)
			{
				// With no objects, DefaultBound is used instead, and the offsets below still apply
				// to it.
				_bounds = _objects.Length != 0 ? _objects[0].Bounds : DefaultBound;

				for (int i = 1; i < _objects.Length; i++)
				{
					Vector2 currMin = _bounds.min, currMax = _bounds.max;
					Rect objectRect = _objects[i].Bounds;
					Vector2 objectMin = objectRect.min, objectMax = objectRect.max;

					if (currMin.x > objectMin.x)
						currMin.x = objectMin.x;

					if (currMin.y > objectMin.y)
						currMin.y = objectMin.y;

					if (currMax.x < objectMax.x)
						currMax.x = objectMax.x;

					if (currMax.y < objectMax.y)
						currMax.y = objectMax.y;

					_bounds.min = currMin;
					_bounds.max = currMax;
				}

				// Applying the offsets
				_bounds.min += new Vector2(autoBoundOffset.left, autoBoundOffset.bottom);
				// Offsets are added as-is. Positive left and bottom values move those edges right
				// and up, shrinking the region, while positive right and top values enlarge it.
				_bounds.max += new Vector2(autoBoundOffset.right, autoBoundOffset.top);
			}
			else
				_bounds = DefaultBound;
		}

		#endregion

		#region Bounds Helper

		/// <summary>
		/// Pairs a looped transform with the union of its sprite renderer bounds. The union is
		/// stored relative to the transform's position at construction, so Bounds tracks the
		/// transform as it moves.
		/// </summary>
		private struct BoundedObject
		{
			public Transform transform;
			private Rect rect;

			/// <summary>
			/// Recursively merges renderer bounds into rect. The shared ref flag lets the first
			/// qualifying renderer replace the initial zero rect instead of being merged with it.
			/// Unless includeHidden is set, an inactive GameObject is skipped together with its
			/// whole subtree.
			/// </summary>
			private void IncludeSpritesFromTransform(Transform trans, bool includeHidden, bool includeChildren, ref bool initialized)
			{
				if (!includeHidden && !trans.gameObject.activeSelf)
					return;

				SpriteRenderer[] spriteRenderers = trans.GetComponents<SpriteRenderer>();

				if (spriteRenderers != null)
				{
					for (int i = 0; i < spriteRenderers.Length; i++)
					{
						if (includeHidden || spriteRenderers[i].enabled)
						{
							if (initialized)
							{
								// Converts the stored relative rect to world space so it can be
								// compared with the renderer's world bounds, then converts the
								// result back to relative.
								Vector2 currMin = rect.min + (Vector2)Transform.position, currMax = rect.max + (Vector2)Transform.position;
								Vector2 rendererMin = spriteRenderers[i].bounds.min, rendererMax = spriteRenderers[i].bounds.max;

								if (currMin.x > rendererMin.x)
									currMin.x = rendererMin.x;

								if (currMin.y > rendererMin.y)
									currMin.y = rendererMin.y;

								if (currMax.x < rendererMax.x)
									currMax.x = rendererMax.x;

								if (currMax.y < rendererMax.y)
									currMax.y = rendererMax.y;

								rect.min = currMin - (Vector2)Transform.position;
								rect.max = currMax - (Vector2)Transform.position;
							}
							else
							{
								rect = new Rect(spriteRenderers[i].bounds.min - Transform.position, spriteRenderers[i].bounds.size);
								initialized = true;
							}
						}
					}
				}

				if (includeChildren)
				{
					for (int i = 0; i < trans.childCount; i++)
						IncludeSpritesFromTransform(trans.GetChild(i), includeHidden, includeChildren, ref initialized);
				}
			}

			public BoundedObject(Transform trans, bool includeHidden, bool includeChildren)
			{
				transform = trans;
				// If no renderer qualifies, rect stays zero-sized at the transform's position.
				rect = new Rect(Vector2.zero, Vector2.zero);

				bool hasSpriteRenderers = false;
				IncludeSpritesFromTransform(Transform, includeHidden, includeChildren, ref hasSpriteRenderers);
			}

			public Rect Bounds
			{
				get
				{
					return new Rect(rect.position + (Vector2)transform.position, rect.size);
				}
			}

			public Transform Transform
			{
				get
				{
					return transform;
				}
			}
		}

		#endregion

		#region Serialized Fields

		[Tooltip("If true, all child objects will be added to objects list once the game starts")]
		[SerializeField]
		private bool pickAllChildObjects = true;

		[Tooltip("Sprites that should be moved on Move/set_Position events")]
		[SerializeField]
		private Transform[] objects;

		[Tooltip("If true, defaultBound will be ignored and the boundaries will be calculated according to the actual sprite positions " +
			"(Note: colliders and alike will not be taken into consideration, only sprites and their rendering boundaries)")]
		[SerializeField]
		private bool autoBound = true;

		[Tooltip("If autoBound is checked, and includeChildSpritesInAutoBound is true as well, " +
			"child sprites of the objects will be taken into consideration during boundary calculations")]
		[SerializeField]
		private bool includeChildSpritesInAutoBound = true;

		[Tooltip("If autoBound is checked, and includeHiddenSpritesInAutoBound is true as well, " +
			"invisible sprites of the objects will be taken into consideration during boundary calculations")]
		[SerializeField]
		private bool includeHiddenSpritesInAutoBound = true;

		[Tooltip("If autoBound is checked, these offsets will be added to the strict boundaries of the underlying sprites")]
		[SerializeField]
		private BoundOffset autoBoundOffset;
		[System.Serializable] private struct BoundOffset
		{
			[Tooltip("Top offset (in units)")]
			[SerializeField]
			public float top;

			[Tooltip("Bottom offset (in units)")]
			[SerializeField]
			public float bottom;

			[Tooltip("Left offset (in units)")]
			[SerializeField]
			public float left;

			[Tooltip("Right offset (in units)")]
			[SerializeField]
			public float right;
		}

		[Tooltip("Default looping boundaries in relative position terms " +
			"(think of x and y as the center of the bounds " +
			"and w and h as regular width and height in world space; " +
			"this parameter is ignored, when autoBound is checked)")]
		[SerializeField]
		private Rect defaultBound;

		#endregion

		#region Non-Serialized Fields

		[System.NonSerialized]
		private BoundedObject[] _objects;

		/// <summary>
		/// Wrapped scroll offset, kept in [0, size) per axis by Move and zeroed by Rebind.
		/// </summary>
		[System.NonSerialized]
		private Vector2 _position = Vector2.zero;

		[System.NonSerialized]
		private Rect _bounds;

		#endregion

		#region Templating

		/// <summary>
		/// Turns the center-relative defaultBound into a world rect by scaling it with lossyScale
		/// and adding the transform position. For example, center (1,0), size (4,2), scale 2 and
		/// transform at (10,5) give min (8,3) and size (8,4).
		/// </summary>
		private Rect DefaultBound
		{
			get
			{
				return new Rect(
						Vector2.Scale(defaultBound.position, transform.lossyScale) - Vector2.Scale(defaultBound.size / 2, transform.lossyScale) + (Vector2)transform.position,
						Vector2.Scale(defaultBound.size, transform.lossyScale)
					);
			}
		}

		#endregion
	}
}
