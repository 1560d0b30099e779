/*
 * Moves this object along the level path behind the agent returned for rank 0, plus an optional
 * offset from pathOffset. It advances only when that agent's distance to the finish falls below
 * the lowest value seen so far. Otherwise it holds its place on the path and only applies the
 * current offset. ResetPosition puts it back at the path start and resets the lowest distance from
 * there.
 */
using System;
using Telrolin.General.Input;
using UnityEngine;

internal class FollowWinningAgent : MonoBehaviour
{
    [NonSerialized] private float _lastDistance = float.PositiveInfinity;
    [NonSerialized] private Vector3 _lastOffset = Vector3.zero;

    [SerializeField] private AnalogInput3D pathOffset;

    private Vector3 Offset => pathOffset == null ? Vector3.zero : pathOffset.Value;

    public void ResetPosition()
    {
        if (LevelPath.Instance == null)
        {
            return;
        }

        Vector3 start = LevelPath.Instance.Start;
        _lastDistance = LevelPath.Instance.DistanceToFinish(start);
        _lastOffset = Offset;

        transform.position = start + _lastOffset;
    }

    private void Awake()
    {
        ResetPosition();
    }

    private void FixedUpdate()
    {
        if (LevelPath.Instance == null)
        {
            return;
        }

        var first = LevelPathAgentRank.AgentByRank(0);
        if (first == null)
        {
            return;
        }

        float distance = first.Agent.Distance;

        // Strict comparison means the follower never moves back: with a last distance of 10, a new
        // reading of 12 leaves it where it is.
        if (_lastDistance > distance)
        {
            _lastDistance = distance;
            _lastOffset = Offset;
            // The position snaps to the nearest point on the path to the leader, not to the leader
            // itself.
            transform.position = LevelPath.Instance.GetClosestPoint(first.transform.position) + _lastOffset;
        }
        else
        {
            // Removing the old offset before adding the new one keeps the base point on the path
            // fixed while the offset input changes.
            transform.position -= _lastOffset;
            _lastOffset = Offset;
            transform.position += _lastOffset;
        }
    }
}
