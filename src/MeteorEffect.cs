/*
 * Slams an airborne player down on the sit input and, on landing, plays an explosion and damages
 * nearby characters. The cooldown starts only after landing, so the effect stays blocked for the
 * fall time plus rollback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class MeteorEffect : ActiveEffectWithRollBack
{
    private AudioClip _clip;
    private PlayerController _controller;

    private float _damageCoef;
    private float _radius;

    public MeteorEffect(Character character, InputController controller, AudioClip clip, float radius, float damageCoef, float rollback) : base(character, controller, rollback)
    {
        _controller = character.GetComponent<PlayerController>();
        _damageCoef = damageCoef;
        _radius = radius;
        _clip = clip;
    }

    public override void Initialize()
    {
        _input.OnSit += OnSit;
    }

    public override void Dispose()
    {
        _input.OnSit -= OnSit;
    }

    private bool _isInRollback;

    private void OnSit(bool isPressed)
    {
        // Fires only while airborne and outside rollback. Setting _isInRollback here also blocks a
        // second slam during the fall.
        if (isPressed && !_controller.WasGrounded && !_isInRollback)
        {
            _isInRollback = true;
            _controller.SetVerticalSpeed(-10);
            _character.StartCoroutine(WaitToGrounded());
        }
    }

    private IEnumerator WaitRollback()
    {
        yield return new WaitForSeconds(rollback);
        _isInRollback = false;
    }

    private IEnumerator WaitToGrounded()
    {
        float t = 0f;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Polls once per frame until grounded, accumulating the fall time in t.
        while (!_controller.IsGrounded)
        {
            yield return wait;
            t += Time.deltaTime;
        }
        DoBoom(t);
        _character.StartCoroutine(WaitRollback());
    }

    private void DoBoom(float t)
    {
        // The visual effect is parented to the character so it follows it, while the audio is
        // placed at the landing point in world space.
        VisualEffect vfx = Object.Instantiate(Resources.Load<VisualEffect>("BoomEffect"), _character.transform);
        vfx.Play();

        AudioController boom = Object.Instantiate(Resources.Load<AudioController>("EffectAudio"), _character.transform.position, Quaternion.identity);
        boom.SetAudioClip(_clip);
        boom.Play();
        Collider[] overlaps = Physics.OverlapSphere(_character.transform.position, _radius);
        foreach (Collider coll in overlaps)
        {
            // Skips colliders on the user's own GameObject.
            if (coll.gameObject != _character.gameObject)
            {
                if (coll.TryGetComponent(out Character character))
                {
                    // Damage is truncated toward zero: CurrentDamage 15 with _damageCoef 2 gives
                    // 30, and with 1.3 gives 19 (19.5 truncated).
                    character.GetDamage((int)(_character.CurrentDamage * _damageCoef), _character);
                }
            }
        }
    }
}
