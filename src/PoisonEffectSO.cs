/*
 * Asset holding the tick interval and the damage per tick, defaulting to 10 damage each second,
 * for a new PoisonEffect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PoisonEffect", menuName = "Effects/Passive/PoisonEffect")]
public class PoisonEffectSO : PassiveEffectSO
{
    public float _tick = 1f;
    public int _damage = 10;
    
    public override PassiveEffect GetPassiveEffect(Character character)
    {
        return new PoisonEffect(character, _damage, _tick);
    }
}
