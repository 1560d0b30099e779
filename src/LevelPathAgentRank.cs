using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Ranks the enabled racers by the distance left along the level path, nearest the finish first.
/// </summary>
[RequireComponent(typeof(LevelPathAgent))]
public class LevelPathAgentRank : MonoBehaviour
{
    private static readonly List<LevelPathAgentRank> Ranked = new List<LevelPathAgentRank>();

    private LevelPathAgent _agent;

    public LevelPathAgent Agent
    {
        get
        {
            if (_agent == null)
            {
                _agent = GetComponent<LevelPathAgent>();
            }
            return _agent;
        }
    }

    /// <summary>
    /// The enabled racer at that rank (0 is the leader), or null when there is none.
    /// </summary>
    public static LevelPathAgentRank AgentByRank(int rank)
    {
        if (rank < 0 || rank >= Ranked.Count)
        {
            return null;
        }
        // OrderBy is stable, so racers at the same distance keep the order they were enabled in.
        return Ranked.OrderBy(r => r.Agent.Distance).ElementAt(rank);
    }

    private void OnEnable()
    {
        Ranked.Add(this);
    }

    private void OnDisable()
    {
        Ranked.Remove(this);
    }
}
