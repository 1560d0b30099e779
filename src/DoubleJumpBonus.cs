/*
 * Pickup that, when a Player-tagged box collider enters its trigger, clears the character's
 * ability, hands its double-jump routine for duration to ActivateBonus, then deactivates itself.
 */
using UnityEngine;

public class DoubleJumpBonus : MonoBehaviour, IBonusable
{
    public float duration;
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The exact type check means any other player collider, even a BoxCollider2D subclass, is
        // ignored.
        if (other.gameObject.tag.Equals("Player") && other.GetType() == typeof(BoxCollider2D))
        {
            Activate(other.gameObject.GetComponent<MainCharacter>());
        }
    }
    public void Activate(MainCharacter mainCharacter)
    {
        mainCharacter.ResetAbility();
        mainCharacter.ActivateBonus(mainCharacter.DoubleJumpActivate(duration));
        gameObject.SetActive(false);
    }
}
