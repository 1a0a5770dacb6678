/*
 * Fires a spit projectile along the camera view when its bound button is pressed, then explodes it
 * for area damage where it lands. The cooldown starts with the shot, so it runs independently of
 * flight time. A projectile that hits a Character follows that character until it arrives or the
 * character is destroyed; otherwise it flies to the hit point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class SpitEffect : ActiveEffectOnButton
{
    private AudioClip _clip;
    private Player _player;
    private float _spitDuration;
    private float _distance;
    private float _radius;
    private float _damageScale;

    public SpitEffect(BaseEffectSO effectSO, Character character, InputController controller, AudioClip clip, float spitDuration, float distance, float radius, float damageScale, float rollback) : base(effectSO, character, controller, rollback)
    {
        _radius = radius;
        _spitDuration = spitDuration;
        _distance = distance;
        _damageScale = damageScale;
        _player = character.GetComponent<Player>();
        _clip = clip;
    }

    protected override void OnUseEffect(bool buttonDowned)
    {
        if (!isInRollback & buttonDowned)
        {
            isInRollback = true;
            _character.StartCoroutine(UseEffect());
            _character.StartCoroutine(WaitRollback());
        }
    }

    private IEnumerator UseEffect()
    {
        // The start point is captured once, so later camera movement does not bend the path.
        Vector3 camPos = _player.PlayerCamera.transform.position;

        // The projectile spawns one unit in front of the camera, but the lerp below starts from
        // the camera position itself.
        Transform spitBullet = Object.Instantiate(Resources.Load<Transform>("Spit"), camPos + _player.PlayerCamera.transform.forward, Quaternion.identity);
        float t = 0f;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        AudioController audio = Object.Instantiate(Resources.Load<AudioController>("EffectAudio"), _character.transform.position, Quaternion.identity);
        audio.SetAudioClip(_clip);
        audio.Play();

        // A miss removes the projectile at once and deals no damage.
        if (Physics.Raycast(new Ray(camPos, _player.PlayerCamera.transform.forward * _distance), out RaycastHit hit, _distance, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            // Flight time scales with distance, with _spitDuration acting as seconds per unit: a
            // hit 10 units away with 2 takes 20 s. A hit distance of zero makes t infinite after
            // one step, and Lerp clamps that to the end point.
            float duration = hit.distance * _spitDuration;
            if (hit.collider.TryGetComponent(out Character c))
            {
                // Lerps toward the target's current position each frame. If the target is
                // destroyed, the loop stops and the blast happens wherever the projectile is.
                while (t < 1f && c != null)
                {
                    t += Time.deltaTime / duration;
                    spitBullet.position = Vector3.Lerp(camPos, c.transform.position, t);
                    yield return wait;
                }
            }
            else
            {
                while (t < 1f)
                {
                    yield return wait;
                    t += Time.deltaTime / duration;
                    spitBullet.position = Vector3.Lerp(camPos, hit.point, t);
                }
            }

            // Overlaps are gathered at the projectile's final position, before the projectile is
            // destroyed.
            Collider[] overlaps = Physics.OverlapSphere(spitBullet.position, _radius);
            Object.Instantiate(Resources.Load<VisualEffect>("SpitBoom"), spitBullet.position, Quaternion.identity).Play();
            Object.Destroy(spitBullet.gameObject);
            foreach (Collider coll in overlaps)
            {
                if (coll.gameObject != _character.gameObject)
                {
                    if (coll.TryGetComponent(out Character character))
                    {
                        // Damage is truncated toward zero: CurrentDamage 10 with scale 1.3 gives
                        // 13, and 15 gives 19.
                        character.GetDamage((int)(_character.CurrentDamage * _damageScale), _character);
                    }
                }
            }
        }
        else
        {
            Object.Destroy(spitBullet.gameObject);
        }
    }
}
