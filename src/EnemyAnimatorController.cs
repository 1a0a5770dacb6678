/*
 * Turns an enemy's movement and damage into feedback. On damage it knocks the agent away from the
 * attacker, spawns a random hurt clip and fires the GetDamage trigger. Every frame it switches
 * footstep audio on or off and passes the agent's speed to the animator.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAnimatorController : MonoBehaviour
{
    [SerializeField] Character charac;
    [SerializeField] Animator animator;
    [SerializeField] NavMeshAgent agent;

    [SerializeField] float punchForce = 1f;

    [SerializeField] AudioSource walkAudio;

    [SerializeField] AudioClip[] getDamageClips;

    private void OnEnable()
    {
        charac.OnGetDamage += GetDamage;
    }

    private void OnDisable()
    {
        charac.OnGetDamage -= GetDamage;
    }

    private void GetDamage(int damage, Character from)
    {
        // Damage with no attacker produces no knockback, sound or animation.
        if (from == null) return;

        var temp = charac.transform.position - from.transform.position;
        // The Y offset is zeroed before normalising, so the push is horizontal and its speed is
        // exactly punchForce.
        temp.y = 0;
        temp.Normalize();

        agent.velocity= temp * punchForce;

        if (getDamageClips.Length != 0)
        {
            AudioController audioController = Instantiate(Resources.Load<AudioController>("EffectAudio"), charac.transform.position, Quaternion.identity);
            audioController.SetAudioClip(getDamageClips[Random.Range(0, getDamageClips.Length)]);
        }

        animator?.SetTrigger("GetDamage");
    }

    int Speed = Animator.StringToHash("Speed");

    private void Update()
    {
        if (!walkAudio.isPlaying)
        {
            // Footsteps start once the squared speed goes above 0.5, which is about 0.71 units per
            // second, and they stop at or below that value.
            if (agent.velocity.sqrMagnitude > 0.5f)
            {
                walkAudio.Play();
            }
        }
        else
        {
            if (agent.velocity.sqrMagnitude <= 0.5f)
            {
                walkAudio.Stop();
            }
        }

        // The Speed parameter receives the squared speed, not the speed itself.
        animator.SetFloat(Speed, agent.velocity.sqrMagnitude);
    }
}
