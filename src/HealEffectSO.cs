/*
 * Asset with the heal sound, heal amount and rollback; GetActiveEffect passes them with itself to
 * a new HealEffect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HealEffect", menuName = "Effects/Active/HealEffect")]
public class HealEffectSO : ActiveEffectSO
{
    public AudioClip clip;

    public int healValue = 20;

    public float rollback = 0.5f;
    public override ActiveEffect GetActiveEffect(Character character, InputController input)
    {
        return new HealEffect(this, character, input, clip, healValue, rollback);
    }
}
