/*
 * Asset for a spit attack that also carries a poison duration and a passive poison effect asset.
 * It passes itself and all these values to a new PoisonSpitEffect, and its shared settings default
 * as in SpitEffectSO.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PoisonSpitEffect", menuName = "Effects/Active/PoisonSpitEffect")]
public class PoisonSpitEffectSO : ActiveEffectSO
{
    public float poisonTime;
    public PassiveEffectSO poisonEffect;
    public AudioClip clip;

    public float spitDuration = 2f;
    public float distance = 100f;
    public float radius = 1f;
    public float damageScale = 1.3f;
    public float rollback = 0.5f;

    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new PoisonSpitEffect(this, character, input, spitDuration, distance, radius, damageScale, poisonTime, clip, poisonEffect, rollback);
    }
}
