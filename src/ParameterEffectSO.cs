/*
 * Asset listing parameter buffs; GetPassiveEffect ignores the character argument and passes on
 * only the buff list.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ParameterEffect", menuName = "Effects/Passive/ParameterEffect")]
public class ParameterEffectSO : PassiveEffectSO
{
    public ParameterBuff[] parameterBuffs;


    public override PassiveEffect GetPassiveEffect(Character character)
    {
        return new ParameterEffect(parameterBuffs);
    }
}
