/*
 * Asset holding the melee box half extents, the pre-hit delay and the rollback, which
 * GetActiveEffect hands to a new BaseAttackEffect for the given character and input.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ParameterEffect", menuName = "Effects/Active/BaseAttackEffect")]
public class BaseAttackEffectSO : ActiveEffectSO
{
    public Vector3 halfCube = Vector3.one;
    public float rollback = 0.5f;
    public float delay = 0.1f;

    public string[] animations;

    


    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new BaseAttackEffect(character, input, halfCube, delay, rollback);
    }
}
