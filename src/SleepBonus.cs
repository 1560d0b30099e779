/*
 * Pickup that, when a Player-tagged box collider enters its trigger, clears the character's
 * ability, hands its Sleeping routine for SleepTime to ActivateBonus, then deactivates itself.
 */
using UnityEngine;

public class SleepBonus : MonoBehaviour, IBonusable
{
    public float SleepTime;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("Player") && other.GetType() == typeof(BoxCollider2D))
        {
            Activate(other.gameObject.GetComponent<MainCharacter>());
        }
    }
    public void Activate(MainCharacter mainCharacter)
    {
        mainCharacter.ResetAbility();
        mainCharacter.ActivateBonus(mainCharacter.Sleeping(SleepTime));
        gameObject.SetActive(false);
    }
}
