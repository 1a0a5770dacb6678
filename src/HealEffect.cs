/*
 * Button effect that, when pressed outside rollback, spawns a one-shot audio object with its clip,
 * heals the character by a fixed amount clamped to max health, then waits out the rollback.
 */
using UnityEngine;

public class HealEffect : ActiveEffectOnButton
{
    AudioClip _clip;
    private int _healValue;

    public HealEffect(BaseEffectSO effectSO, Character character, InputController controller, AudioClip clip, int healValue, float rollback) 
        : base(effectSO, character, controller, rollback)
    {
        _healValue = healValue;
        _clip = clip;
    }

    protected override void OnUseEffect(bool buttonDowned)
    {
        if (!isInRollback & buttonDowned == true)
        {
            isInRollback = true;

            var audio = GameObject.Instantiate(
                Resources.Load<AudioController>("EffectAudio"), _character.transform.position, Quaternion.identity);
            audio.SetAudioClip(_clip);
            audio.Play();

            _character.Heal(_healValue);
 
            _character.StartCoroutine(WaitRollback());
        }
    }
}
