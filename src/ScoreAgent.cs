using UnityEngine;

/// <summary>
/// A character's score.
/// </summary>
public class ScoreAgent : MonoBehaviour
{
    public int Score { get; private set; }

    public void AddScore(int amount)
    {
        Score += amount;
    }
}
