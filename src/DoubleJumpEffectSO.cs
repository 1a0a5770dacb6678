/*
 * Asset that builds a fresh DoubleJumpEffect for a character; it has no settings of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DoubleJumpEffect", menuName = "Effects/Passive/DoubleJumpEffect")]
public class DoubleJumpEffectSO : PassiveEffectSO
{
    public override PassiveEffect GetPassiveEffect(Character character)
    {
        return new DoubleJumpEffect(character);
    }
}
