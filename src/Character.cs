/*
 * Holds a character's health, armor, speed multiplier and damage. These are summed from the
 * ParameterEffect instances in its EffectListController at Start and whenever passive effects are
 * loaded. Damage and healing change current health and report through events; OnDeath fires
 * instead of OnGetDamage once health is zero or less. It also owns a per-character
 * CharacterEventBus that effects use to raise named actions.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(EffectListController))]
public class Character : MonoBehaviour
{
    [SerializeField] private EffectListController effectController;

    
    private CharacterEventBus _characterEventBus = new CharacterEventBus();

    public EffectListController EffectListController => effectController;
    public CharacterEventBus CharacterEventBus => _characterEventBus;

    private int _maxHP;
    private int _currentHealth;
    private int _speedMultiplier;
    private int _armor;
    private int _damage;

    public event Action<int, Character> OnGetDamage;
    public event Action<Character> OnDeath;
    public event Action<int> OnHeal;

    public bool IsDeath => _currentHealth <= 0;

    private void Start ()
    {
        SetParamsToMax();
    }

    private void OnEnable()
    {
        effectController.OnPerformedPassiveEffects += SetParamsToMax;
    }

    private void OnDisable()
    {
        effectController.OnPerformedPassiveEffects -= SetParamsToMax;
    }

    public void GetDamage(int damage, Character sender = null)
    {
        // Damage is applied as given, with no floor, so health can go below zero; every hit taken
        // at or below zero raises OnDeath again.
        _currentHealth -= damage;

        if(IsDeath)
            OnDeath?.Invoke(sender);
        else
            OnGetDamage?.Invoke(damage, sender);
    }

    public void Heal(int value)
    {
        _currentHealth = Mathf.Clamp(_currentHealth + value, 0, _maxHP);

        OnHeal?.Invoke(value);
    }

    public void SetParamsToMax()
    {
        var parameterEffects = effectController.GetEffectBy<ParameterEffectSO>()
            .OfType<ParameterEffect>();

        // A character at full health stays full when the maximum changes; otherwise only the
        // maximum changes and health is cut to fit. For example, 100/100 with a new max of 120
        // gives 120/120, and 80/100 gives 80/120. At Start both values are 0, so the first call
        // fills health.
        if(_maxHP == _currentHealth)
        {
            _maxHP = parameterEffects.Sum(x => x.GetParameterValue(ParameterType.Health));

            _currentHealth = _maxHP;
        }
        else
        {
            _maxHP = parameterEffects.Sum(x => x.GetParameterValue(ParameterType.Health));

            if(_currentHealth > _maxHP)
                _currentHealth = _maxHP;
        }

        // Speed and armor sums are integer-divided by 10, so a sum of 25 becomes 2.
        _speedMultiplier = parameterEffects.Sum(x => x.GetParameterValue(ParameterType.Speed)) / 10;

        _armor = parameterEffects.Sum(x => x.GetParameterValue(ParameterType.Armor)) / 10;

        _damage = parameterEffects.Sum(x => x.GetParameterValue(ParameterType.Damage));

        // After every recompute, OnGetDamage is raised with 0 damage and a null sender.
        OnGetDamage?.Invoke(0, null);
    }


    public void Attack()
    {
        _characterEventBus.RaiseAction("attack");
    }



    public int SpeedMultiplier => _speedMultiplier;

    public int CurrentHealth => _currentHealth;
    public int MaxHealth => _maxHP;

    public int CurrentArmor => _armor;

    public int CurrentDamage => _damage;
    
}
