/*
 * Makes the character react to harm. Damage from a known sender knocks it away from that sender,
 * and death plays a camera move and then loads the lose scene. Both handlers are hooked to the
 * character's events in Initialize and unhooked in Dispose, and a Player component on the same
 * object is required.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReactEffect : PassiveEffect
{
    private ReactEffectSO _reactData;
    private Character _character;
    private Player _player;

    public ReactEffect(Character character, ReactEffectSO reactEffectSO)
    {
        _reactData = reactEffectSO;
        _character = character;
        _player = _character.GetComponent<Player>();
    }

    public override void Initialize()
    {
        _character.OnGetDamage += Damage;
        _character.OnDeath += Death;
    }

    public override void Dispose()
    {
        _character.OnGetDamage -= Damage;
        _character.OnDeath -= Death;
    }

    private void Damage(int damage ,Character sender)
    {
        // Damage with no sender gets no knockback.
        if (sender == null)
        {
            return;
        }
        Vector3 dir = _character.transform.position - sender.transform.position;
        // If both positions coincide, Normalize yields a zero vector, so the punch direction is
        // zero.
        dir.Normalize();
        _player.PlayerCtrl.Punch(dir * _reactData.force);
    }

    private bool _isDeathStart;

    private void Death(Character sender)
    {
        // Stops repeated death events from starting a second camera sequence or scene load.
        if (_isDeathStart)
        {
            return;
        }
        _isDeathStart = true;
        _player.Input.StopGameControl();

        Transform playerCam = Camera.main.transform;

        // The pose is saved and restored around SetCurrentX, so any change that call makes to the
        // camera's position or rotation is undone before the tween starts.
        Vector3 pos = playerCam.transform.position;
        Quaternion rot = playerCam.transform.rotation;

        _player.PlayerCtrl.CamController.SetCurrentX(0);

        playerCam.position = pos;
        playerCam.rotation = rot;

        // Position and rotation tween together over deathDuration, and the scene loads after a
        // further intervalToDeath: 1 and 2 give 3 s in all.
        DOTween.Sequence()
            .Append(playerCam.transform.DOLocalMove(_reactData.localPositionOnDeath, _reactData.deathDuration))
            .Join(playerCam.transform.DOLocalRotate(_reactData.localRotationOnDeath, _reactData.deathDuration))
            .AppendInterval(_reactData.intervalToDeath)
            .AppendCallback(() => 
            {
                SceneLoader.Instance.LoadScene("LoseGameScene");
            });
    }
}
