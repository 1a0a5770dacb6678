/*
 * Plays player sounds: a walk loop that starts and stops around a squared move speed of 0.5, and a
 * one-shot attack clip spawned from the EffectAudio prefab on each attack event.
 */
using Cainos.PixelArtMonster_Dungeon;
using UnityEngine;

public class PlayAudioOnAttack : MonoBehaviour
{
    [SerializeField]
    private Character player;
    [SerializeField]
    private PlayerController playerController;

    [SerializeField]
    private AudioSource walkAudio;
    [SerializeField]
    private AudioClip[] attackClips;

    private int currentAttack = 0;
    /// <summary>
    /// Tracks the walk loop so that Play and Stop are called only when the state changes, not on
    /// every physics step.
    /// </summary>
    private bool isPlaying = false;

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
        if (!isPlaying && playerController.CurrentDir.sqrMagnitude > 0.5f)
        {
            isPlaying = true;
            walkAudio.Play();
        }
        if (isPlaying && playerController.CurrentDir.sqrMagnitude <= 0.5f)
        {
            isPlaying = false;
            walkAudio.Stop();
        }
    }

    private void OnAttack()
    {
        var ac = Instantiate(Resources.Load<AudioController>("EffectAudio"), player.transform.position, Quaternion.identity);
        // attackClips must hold at least one clip; with three clips the order is 0, 1, 2, 0.
        ac.SetAudioClip(attackClips[currentAttack]);
        // Cycles through attackClips in order.
        currentAttack = (currentAttack + 1) % attackClips.Length;
        ac.Play();
    }
}
