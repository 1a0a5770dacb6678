/*
 * Asset holding the dash distance and cooldown; each GetActiveEffect call builds a new DashEffect
 * with these values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DashEffect", menuName = "Effects/Active/DashEffect")]
public class DashEffectSO : ActiveEffectSO
{
    public float dashDistance = 2f;
    public float rollback = 0.5f;

    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new DashEffect(character, input, dashDistance, rollback);
    }
}
