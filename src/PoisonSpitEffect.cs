/*
 * Button effect that fires a poison projectile from the player camera. A press outside rollback
 * starts the flight coroutine and the rollback wait together. The flight raycasts along the
 * camera's forward; on a hit it moves a spawned Spit object to the target, then bursts. The burst
 * gives every other Character within the radius the poison passive effect for a set time. On a
 * miss the projectile is removed at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class PoisonSpitEffect : ActiveEffectOnButton
{
    AudioClip _clip;

    Player _player;

    private float _spitDuration;

    private float _distance;

    private float _radius;

    private float _poisonTime;

    private PassiveEffectSO _passiveEffect;
    
    public PoisonSpitEffect(BaseEffectSO effectSO, Character character, InputController controller, 
        float spitDuration, float distance, float radius, float damageScale, float poisonTime, AudioClip clip, 
        PassiveEffectSO poisonEffect, float rollback)
        : base(effectSO, character, controller, rollback)
    {
        _radius = radius;
        _spitDuration = spitDuration;
        _distance = distance;
        _passiveEffect = poisonEffect;
        _poisonTime = poisonTime;

        _player = character.GetComponent<Player>();

        _clip = clip;
    }

    protected override void OnUseEffect(bool buttonDowned)
    {
        if (!isInRollback & buttonDowned == true)
        {
            isInRollback = true;


            _character.StartCoroutine(UseEffect());
            _character.StartCoroutine(WaitRollback());
        }

    }

    private IEnumerator UseEffect()
    {
        // The start point is sampled once, so camera movement during the flight does not change
        // the path.
        Vector3 camPos = _player.PlayerCamera.transform.position;

        var spit = GameObject.Instantiate(Resources.Load<Transform>("Spit"), camPos + _player.PlayerCamera.transform.forward, 
            Quaternion.identity);

        float t = 0;

        var wait = new WaitForEndOfFrame();

        var audio = 
            GameObject.Instantiate(Resources.Load<AudioController>("EffectAudio"), _character.transform.position, Quaternion.identity);
        audio.SetAudioClip(_clip);
        audio.Play();

        // Nothing is spawned beyond the spit and sound if the ray hits nothing within distance;
        // the spit object is then removed.
        if (Physics.Raycast(new Ray(camPos, _player.PlayerCamera.transform.forward * _distance), out RaycastHit hit, _distance, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            // Flight time grows with distance: duration is the hit distance times _spitDuration,
            // so 8 units × 0.05 gives 0.4 seconds.
            float duration = hit.distance * _spitDuration;

            if (hit.collider.TryGetComponent<Character>(out Character character))
            {
                // Against a Character the spit follows its current position each frame. If that
                // character is destroyed mid-flight, Unity's null check ends the loop and the
                // burst happens where the spit is.
                while(t < 1  && character!=null)
                {
                    t += Time.deltaTime / duration;

                    spit.position = Vector3.Lerp(camPos, character.transform.position, t);

                    yield return wait;
                }
            }
            else
            {
                while (t < 1)
                {
                    yield return wait;

                    t += Time.deltaTime / duration;

                    spit.position = Vector3.Lerp(camPos, hit.point, t);
                }
            }

            // The burst is centered on the spit's final position, read before the spit is
            // destroyed.
            var result = Physics.OverlapSphere(spit.position, _radius);

            var effect = GameObject.Instantiate(Resources.Load<VisualEffect>("SpitBoom"), spit.position, Quaternion.identity);

            effect.Play();

            GameObject.Destroy(spit.gameObject);


            foreach (var x in result)
            {
                if(x.gameObject != _character.gameObject)
                    if (x.TryGetComponent<Character>(out Character character2))
                    {
                        // Each character caught in the burst gets its own timed copy through its
                        // EffectListController, subject to that controller's single-instance rule.
                        character2.EffectListController.AddPassiveEffectWithLifeTime(_passiveEffect, _poisonTime);
                    }
            }
        }
        else
            GameObject.Destroy(spit.gameObject);
    }

}
