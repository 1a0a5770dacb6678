/*
 * Asset with the blast sound, rollback, radius and damage scale; GetActiveEffect passes itself and
 * these values to a new BoomEffect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BoomEffect", menuName = "Effects/Active/BoomEffect")]
public class BoomEffectSO : ActiveEffectSO
{
    public AudioClip clip;

    public float rollback = 0.5f;
    public float radius = 1;
    public float damageScale = 1.3f;

    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new BoomEffect(this, character, input, clip, radius, damageScale, rollback);
    }
}
