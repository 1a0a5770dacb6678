/*
 * Binds an effect to one of the Z, X or C input events and provides a frame-timed cooldown.
 * Setting buttonForEffect unsubscribes OnUseEffect from the old button and subscribes it to the
 * new one. Subclasses override OnUseEffect, set isInRollback and start WaitRollback on a coroutine
 * host.
 */
using System.Collections;
using UnityEngine;

public class ActiveEffectOnButton : ActiveEffectWithRollBack
{
    public BaseEffectSO effect;
    private ButtonForEffect _buttonForEffect;
    public ButtonForEffect buttonForEffect {
        get => _buttonForEffect;
        set
        {
            Dispose();
            _buttonForEffect = value;
            Initialize();
        }
    }

    public ActiveEffectOnButton(BaseEffectSO effectSO, Character character, InputController controller, float rollback) : base(character, controller, rollback)
    {
        effect = effectSO;
    }

    public override void Initialize()
    {
        switch (_buttonForEffect)
        {
            case ButtonForEffect.Z:
                _input.OnZ += OnUseEffect;
                break;
            case ButtonForEffect.X:
                _input.OnX += OnUseEffect;
                break;
            case ButtonForEffect.C:
                _input.OnC += OnUseEffect;
                break;
        }
    }

    public override void Dispose()
    {
        switch (_buttonForEffect)
        {
            case ButtonForEffect.Z:
                _input.OnZ -= OnUseEffect;
                break;
            case ButtonForEffect.X:
                _input.OnX -= OnUseEffect;
                break;
            case ButtonForEffect.C:
                _input.OnC -= OnUseEffect;
                break;
        }
    }

    /// <summary>
    /// Set by subclasses when the effect fires; in this code only WaitRollback clears it.
    /// </summary>
    protected bool isInRollback;
    protected virtual void OnUseEffect(bool buttonDowned)
    {

    }

    /// <summary>
    /// rollbackPercent falls from near 1 toward 0, and can dip slightly below 0 on the last frame.
    /// With rollback 0.5 it reads 0.8 after 0.1 s. A rollback of 0 skips the loop.
    /// </summary>
    protected IEnumerator WaitRollback()
    {
        float t = 0f;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (t < rollback)
        {
            t += Time.deltaTime;
            rollbackPercent = (rollback - t) / rollback;
            yield return wait;
        }

        isInRollback = false;
    }
}
