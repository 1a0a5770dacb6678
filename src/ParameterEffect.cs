/*
 * Passive effect holding stat bonuses, summed per parameter type.
 */
using System.Collections.Generic;

public class ParameterEffect : PassiveEffect
{
    private Character _character;
    private Dictionary<ParameterType, int> _buffs = new();
    public ParameterEffect(ParameterBuff[] buffs)
    {
        foreach (ParameterBuff buff in buffs)
        {
            if (!_buffs.ContainsKey(buff.parameterType))
            {
                _buffs[buff.parameterType] = 0;
            }

            // Duplicate types accumulate: buffs of +3 and +2 for one type store 5.
            _buffs[buff.parameterType] += buff.value;
        }
    }

    public int GetParameterValue(ParameterType type)
    {
        if (_buffs.ContainsKey(type))
        {
            return _buffs[type];
        }

        // A type with no buff reads as 0 instead of throwing.
        return 0;
    }

}
