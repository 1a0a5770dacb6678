/*
 * Dashes the player when the run input is pressed twice, then blocks further dashes for the
 * rollback time.
 */
using System.Collections;
using UnityEngine;

public class DashEffect : ActiveEffectWithRollBack
{
    private PlayerController _controller;

    private float _dashDist;

    private bool _firstPressed;

    public DashEffect(Character character, InputController controller, float dashDistance, float rollback) : base(character, controller, rollback)
    {
        _controller = character.GetComponent<PlayerController>();
        _dashDist = dashDistance;
    }

    public override void Initialize()
    {
        _input.OnRun += OnRun;
    }

    public override void Dispose()
    {
        _input.OnRun -= OnRun;
    }

    private bool _isInRollback;

    /// <summary>
    /// The first press only arms _firstPressed, with no time limit; the next press dashes and
    /// disarms it. Presses made during rollback are ignored and do not arm it.
    /// </summary>
    private void OnRun(bool isPressed)
    {
        if (isPressed && !_isInRollback)
        {
            if (!_firstPressed)
            {
                _firstPressed = true;
            }
            else
            {
                _isInRollback = true;
                _firstPressed = false;
                _controller.DoDash(_dashDist);

                // The coroutine is hosted on the character because this effect is not a
                // MonoBehaviour.
                _character.StartCoroutine(WaitRollback());
            }
        }
    }

    private IEnumerator WaitRollback()
    {
        yield return new WaitForSeconds(rollback);
        _isInRollback = false;
    }
}
