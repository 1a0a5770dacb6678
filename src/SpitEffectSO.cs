/*
 * Asset holding the spit sound, per-unit flight time, ray distance, blast radius, damage scale and
 * cooldown; it passes itself and these values into a new SpitEffect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpitEffect", menuName = "Effects/Active/SpitEffect")]
public class SpitEffectSO : ActiveEffectSO
{
    public AudioClip clip;


    public float spitDuration = 2f;
    public float distance = 100f;
    public float radius = 1f;
    public float damageScale = 1.3f;
    public float rollback = 0.5f;

    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new SpitEffect(this, character, input, clip, spitDuration, distance, radius, damageScale, rollback);
    }
}
