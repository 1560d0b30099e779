/*
 * When a Player-tagged collider of exact type BoxCollider2D enters, calls AddScore(scoreValue) on
 * its ScoreAgent and deactivates this object.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    public int scoreValue = 1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && other.GetType() == typeof(BoxCollider2D))
        {
            other.GetComponent<ScoreAgent>().AddScore(scoreValue);
            this.gameObject.SetActive(false);
        }
    }

}
