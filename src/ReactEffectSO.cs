/*
 * Asset holding the knockback force and the death camera pose and timings. ReactEffect keeps a
 * reference to it, so each value is read when a reaction runs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReactEffect", menuName = "Effects/Passive/ReactEffect")]
public class ReactEffectSO : PassiveEffectSO
{
    public float force;

    public Vector3 localPositionOnDeath;
    public Vector3 localRotationOnDeath;
    public float deathDuration;
    public float intervalToDeath;

    public override PassiveEffect GetPassiveEffect(Character character)
    {
        return new ReactEffect(character, this);
    }
}
