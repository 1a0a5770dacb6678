/*
 * Damages the player by damage on each trigger-stay callback while the collider on the player's
 * own GameObject overlaps this trigger; colliders on child objects do not match.
 */
using DG.Tweening;
using UnityEngine;

public class KillOnCollide : MonoBehaviour
{
    [SerializeField] private int damage = 2;

    private void OnTriggerStay(Collider other)
    {
        Player player = ServiceLocator.Instance.GetService<Player>();

        if (other.gameObject == player.gameObject)
        {
            player.PlayerChar.GetDamage(damage);
        }
    }
}
