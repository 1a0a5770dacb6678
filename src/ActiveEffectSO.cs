/*
 * Asset base that builds an input-driven effect for a given character and input controller.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BaseEffectSO", menuName = "Effects/ActiveEffectSO")]
public abstract class ActiveEffectSO : BaseEffectSO
{
    public EffectType effectType;

    public abstract ActiveEffect GetActiveEffect(Character character, InputController input);
}
