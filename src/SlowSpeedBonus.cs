/*
 * Pickup that, when any Player-tagged collider enters, clears the character's ability, hands its
 * slow-boots routine built from Duration and SlowSpeed to ActivateBonus, then deactivates itself.
 */
using UnityEngine;

public class SlowSpeedBonus : MonoBehaviour, IBonusable
{
    public float Duration;
    public float SlowSpeed;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            Activate(other.gameObject.GetComponent<MainCharacter>());
        }
    }
    public void Activate(MainCharacter mainCharacter)
    {
        mainCharacter.ResetAbility();
        mainCharacter.ActivateBonus(mainCharacter.SlowBootsActivate(Duration, SlowSpeed));
        gameObject.SetActive(false);
    }
}
