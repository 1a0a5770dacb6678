/*
 * Deals fixed damage to its character every tick on a coroutine hosted by that character, from
 * Initialize until Dispose stops it.
 */
using System.Collections;
using UnityEngine;

public class PoisonEffect : PassiveEffect
{
    private Character _character;
    private float _tickTime;
    private int _damage;

    private Coroutine _coroutine;

    public PoisonEffect(Character character, int damage, float tickTime) 
    {
        _tickTime = tickTime;
        _damage = damage;
        _character = character;
    }

    public override void Initialize()
    {
        _coroutine = _character.StartCoroutine(DoDamageOnTick());
    }

    public override void Dispose()
    {
        _character.StopCoroutine(_coroutine);
    }

    private IEnumerator DoDamageOnTick()
    {
        // The first hit lands one full tick after Initialize, not at once. One wait object is
        // reused for every tick.
        WaitForSeconds wait = new WaitForSeconds(_tickTime);
        while (true)
        {
            yield return wait;
            _character.GetDamage(_damage);
        }
    }
}
