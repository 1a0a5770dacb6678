/*
 * Area blast on an assigned button. A press outside rollback plays a visual effect parented to the
 * character and spawns a one-shot audio object. It then damages every other Character within the
 * radius and starts the base rollback wait.
 */
using UnityEngine;
using UnityEngine.VFX;

public class BoomEffect : ActiveEffectOnButton 
{
    /// <summary>
    /// Reused hit buffer: each blast fills at most 20 colliders, so colliders in range beyond that
    /// are not hit.
    /// </summary>
    private Collider[] _colliders = new Collider[20];

    private float _radius;

    private float _damageScale;

    private AudioClip _clip;

    public BoomEffect(BaseEffectSO effectSO, Character character, InputController controller, AudioClip clip, float radius, float damageScale, float rollback) 
        : base(effectSO, character, controller, rollback)
    {
        _clip = clip;

        _radius = radius;
        _damageScale = damageScale;
    }

    protected override void OnUseEffect(bool buttonDowned)
    {
        if (!isInRollback & buttonDowned == true)
        {
            isInRollback = true;

            var effect = GameObject.Instantiate(Resources.Load<VisualEffect>("BoomEffect"), _character.transform);
            effect.Play();


            var audio = GameObject.Instantiate(Resources.Load<AudioController>("EffectAudio"), _character.transform.position, Quaternion.identity);
            audio.SetAudioClip(_clip);
            audio.Play();


            int result = Physics.OverlapSphereNonAlloc(_character.transform.position, _radius, _colliders);

            for (int i = 0; i < result; i++)
            {
                if(_colliders[i].gameObject != _character.gameObject)
                    if (_colliders[i].TryGetComponent<Character>(out Character character))
                    {
                        // Damage is scaled, then truncated to int; for example, CurrentDamage 15 ×
                        // 1.3 = 19.5 deals 19.
                        character.GetDamage((int)(_character.CurrentDamage * _damageScale), _character);
                    }
            }

            _character.StartCoroutine(WaitRollback());
        }
    }
}
