/*
 * Asset with the dash distance, rollback, damage tick interval, hit radius and damage scale;
 * GetActiveEffect builds a DashAttackEffect from itself and these values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DashAttack", menuName = "Effects/Active/DashAttack")]
public class DashAttackEffectSO : ActiveEffectSO
{
    public float dashDistance = 10;
    public float rollback = 0.5f;
    public float tickSeconds = 0.1f;
    public float radius = 1;
    public float damageScale = 1.3f;
    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new DashAttackEffect(this, character, input, dashDistance, radius, damageScale, tickSeconds, rollback);
    }
}
