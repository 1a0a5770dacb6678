/*
 * Asset base that builds a passive effect for a given character.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BaseEffectSO", menuName = "Effects/BaseEffectSO")]
public abstract class PassiveEffectSO : BaseEffectSO
{
    public abstract PassiveEffect GetPassiveEffect(Character character);
}
