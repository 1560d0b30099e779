/*
 * When any Player-tagged collider enters, clears the character's ability and starts its
 * first-player-switch routine with Delay.
 */
using UnityEngine;

public class FirstPlayerSwitchBonus : MonoBehaviour, IBonusable
{
    public float Delay;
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
        // The coroutine runs on this pickup, which stays active, so disabling this object would
        // stop it.
        StartCoroutine(mainCharacter.FirstPlayerSwitchActivate(Delay));
    }
}
