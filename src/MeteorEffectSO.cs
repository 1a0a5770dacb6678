/*
 * Asset holding the explosion clip, damage multiplier, cooldown and blast radius; GetActiveEffect
 * passes them into a new MeteorEffect for the given character.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ParameterEffect", menuName = "Effects/Active/MeteorEffect")]
public class MeteorEffectSO : ActiveEffectSO
{
    public AudioClip explosionClip;
    public float damageCoef = 2f;
    public float rollback = 0.5f;
    public float radius = 2f;

    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new MeteorEffect(character, input,explosionClip, radius, damageCoef, rollback);
    }
}
