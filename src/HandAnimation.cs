/*
 * Drives the hand animator: each physics step feeds the player's squared move speed into Speed,
 * and each attack event fires the next of three attack triggers.
 */
using Cainos.PixelArtMonster_Dungeon;
using UnityEngine;

public class HandAnimation : MonoBehaviour
{
    [SerializeField]
    private Character player;
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private Animator animator;

    private int currentAttack = 1;

    private void OnEnable()
    {
        player.CharacterEventBus.Subscribe("attack", OnAttack);
    }
    private void OnDisable()
    {
        player.CharacterEventBus.Unsubscribe("attack", OnAttack);
    }

    private void FixedUpdate()
    {
        animator.SetFloat("Speed", playerController.CurrentDir.sqrMagnitude);
    }

    private void OnAttack()
    {
        animator.SetTrigger($"Attack{currentAttack}");
        // Cycles 1, 2, 3, then back to 1, since 3 % 3 + 1 = 1.
        currentAttack = currentAttack % 3 + 1;
    }

   
}
