/*
 * Effect and button choices, plus ParameterBuff, which pairs a stat type with an integer amount.
 */
using System;

[Serializable]
public enum EffectType {None, ButtonEffect}

public enum ButtonForEffect { Z, X, C}

[Serializable]
public enum ParameterType {Armor, Health, Damage, Speed}

[Serializable]
public struct ParameterBuff
{
    public ParameterType parameterType;
    public int value;
}
