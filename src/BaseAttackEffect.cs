/*
 * Melee attack on the left mouse button. A press raises the "attack" bus action, waits the attack
 * delay, then boxes for colliders in front of the camera and damages every other Character it
 * finds. After that it waits the rollback before it accepts another press. Initialize and Dispose
 * add and remove the input handler, and the coroutine runs on the owning Character.
 */
using System.Collections;
using UnityEngine;

public class BaseAttackEffect : ActiveEffect 
{
    private Character _character;
    private InputController _input;

    private float _delayAttack;
    private float _rollback;
    private Transform _cam;
    private Vector3 _overlapHalfExtents;

    private bool _canAttack = true;

    public BaseAttackEffect(Character character, InputController controller, Vector3 overlapHalfExtents,
        float delayAttack, float rollback)
    {
        _character = character;
        _input = controller;

        _delayAttack = delayAttack;
        _rollback = rollback;

        _cam = _character.GetComponent<PlayerController>().CamController.Cam;

        _overlapHalfExtents = overlapHalfExtents;
    }

    public override void Initialize()
    {
        _input.OnLMB += OnLMB;
    }

    public override void Dispose()
    {
        _input.OnLMB -= OnLMB;
    }

    void OnLMB(bool isPressed)
    {
        // _canAttack is cleared at once, so presses during the delay and the rollback are ignored;
        // only WaitToAttack sets it back.
        if(isPressed && _canAttack)
        {
            _canAttack = false;
            _character.StartCoroutine(WaitToAttack());
        }
    }


    private IEnumerator WaitToAttack()
    {
        _character.CharacterEventBus.RaiseAction("attack");

        yield return new WaitForSeconds(_delayAttack);

        // The box center sits one half-depth ahead of the camera, so the box starts at the camera;
        // for example, z = 1 puts the center 1 unit forward and the box spans 0 to 2 along the
        // camera's forward.
        var overlaps = Physics.OverlapBox(_cam.forward * _overlapHalfExtents.z + _cam.position, _overlapHalfExtents, _cam.rotation);

        Debug.Log($"Damage : {overlaps.Length}");

        foreach(var x in overlaps)
        {
            if(x.TryGetComponent<Character>(out Character character) && character != _character)
            {
                character.GetDamage(_character.CurrentDamage, _character);
            }
        }


        yield return new WaitForSeconds(_rollback);

        _canAttack = true;
    }
}
