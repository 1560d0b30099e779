/*
 * Reports this object's remaining path length to the finish as an analog value, using the assigned
 * path or else LevelPath.Instance. FixedUpdate refreshes it, and Distance runs that once on demand
 * before the first physics step.
 */
using System;
using Telrolin.General.Input;
using UnityEngine;

public class LevelPathAgent : AnalogInput1D
{
    private LevelPath Path => path == null ? LevelPath.Instance : path;

    public float Distance
    {
        get
        {
            if (!_initialized)
            {
                FixedUpdate();
            }
            return currentDistance;
        }
    }

    public override float Value => Distance;
    /// <summary>
    /// Only whether a path exists is checked, not whether the distance is finite.
    /// </summary>
    public override bool HasValue => Path != null;

    [SerializeField] private LevelPath path;

    [SerializeField] private float currentDistance = float.PositiveInfinity;
    [NonSerialized] private bool _initialized;

    private void FixedUpdate()
    {
        if (Path != null)
        {
            currentDistance = Path.DistanceToFinish(transform.position);
        }

        _initialized = true;
    }
}
