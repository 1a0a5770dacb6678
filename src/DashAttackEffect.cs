/*
 * Dash attack on an assigned button. A press outside rollback starts the dash through the player's
 * controller and, alongside it, the rollback wait. While the dash runs, each tick overlaps a
 * sphere around the player and damages each other Character once per dash. Hit objects are tracked
 * in a set that is cleared when the dash ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DashAttackEffect : ActiveEffectOnButton
{
    /// <summary>
    /// Each tick considers at most 10 colliders.
    /// </summary>
    private Collider[] _colliders = new Collider[10];

    HashSet<GameObject> _damagedCharacters = new HashSet<GameObject>();

    private Player _player;

    private float _secondsToGetDamage;

    private float _distance;

    private float _radius;

    private float _damageScale;



    public DashAttackEffect(BaseEffectSO effectSO, Character character, InputController controller,
        float distance, float radius, float damageScale, float tickSeconds, float rollback) 
        : base(effectSO, character, controller, rollback)
    {
        _radius = radius;
        _distance = distance;
        _damageScale = damageScale;
        _secondsToGetDamage = tickSeconds;

        _player = _character.GetComponent<Player>();
    }

    protected override void OnUseEffect(bool buttonDowned)
    {
        if(!isInRollback & buttonDowned == true)
        {
            isInRollback = true;

            _character.StartCoroutine(UseEffect());
            _character.StartCoroutine(WaitRollback());
        }
    }

    private IEnumerator UseEffect()
    {
        _player.PlayerCtrl.DoDash(_distance);

        var wait = new WaitForSeconds(_secondsToGetDamage);

        // The loop ends once CurrentDir's squared length is 1 or less; the first check comes right
        // after DoDash, before any wait.
        while(_player.PlayerCtrl.CurrentDir.sqrMagnitude > 1)
        {
            yield return wait;

            int result = Physics.OverlapSphereNonAlloc(_player.transform.position, _radius, _colliders);

            for(int i = 0; i < result; i++)
            {
                if(_colliders[i].gameObject != _character.gameObject
                    && !_damagedCharacters.Contains(_colliders[i].gameObject) 
                    && _colliders[i].TryGetComponent<Character>(out Character character))
                {
                    _damagedCharacters.Add(_colliders[i].gameObject);
                    character.GetDamage((int)(_character.CurrentDamage * _damageScale), _character);
                }
            }
        }

        _damagedCharacters.Clear();
    }
}
