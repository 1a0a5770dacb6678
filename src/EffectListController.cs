/*
 * Keeps a character's effects grouped by the type of the asset that made them, and builds,
 * initializes and registers new ones. Awake loads the serialized starting assets. Passive effects
 * are built from the character alone, active ones also need the injected InputController. Button
 * effects take one of three keys: Z, X or C. Loading a passive effect raises
 * OnPerformedPassiveEffects, which Character uses to recompute its stats, and timed effects are
 * disposed and removed after their lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class EffectListController : MonoBehaviour
{
    [SerializeField] private BaseEffectSO[] baseEffects;

    /// <summary>
    /// The key is the concrete asset type, such as HealEffectSO, not the effect's type; lookups and
    /// single-instance checks all use this key.
    /// </summary>
    Dictionary<Type, HashSet<Effect>> _effects = new Dictionary<Type, HashSet<Effect>>();

    private Character _character;

    private InputController _inputController;

    public event Action OnPerformedPassiveEffects;
    public event Action OnPerformedActiveEffects;

    public event Action OnGetActiveButtonEffects;

    [Inject]
    private void Construct(InputController controller)
    {
        _inputController = controller;
    }

    private void Awake()
    {
        _character = GetComponent<Character>();

        foreach (var x in baseEffects)
            LoadEffect(x);
    }

    /// <summary>
    /// Looks up by asset type, so the dictionary indexer throws if no asset of type T was ever
    /// loaded; members that are not PassiveEffect come back as null.
    /// </summary>
    public IReadOnlyList<PassiveEffect> GetEffectBy<T>()
    {
        return _effects[typeof(T)].Select(x => x as PassiveEffect).ToList();
    }
    /// <summary>
    /// A group counts as button effects when its first member is one; each group holds effects made
    /// from a single asset type.
    /// </summary>
    public IReadOnlyList<ActiveEffectOnButton> GetButtonEffects()
    {
        var buttonEffects = new List<ActiveEffectOnButton>();

        foreach (var x in _effects)
        {
            if (x.Value.Count > 0 && x.Value.First() is ActiveEffectOnButton)
            {
                foreach (var q in x.Value)
                    if (q is ActiveEffectOnButton effect)
                        buttonEffects.Add(effect);
            }
        }

        return buttonEffects;
    }

    private Effect LoadEffect(BaseEffectSO baseEffectSO)
    {
        var type = baseEffectSO.GetType();

        // Creates the type's set on first load, so the Add below and later lookups find it.
        if (!_effects.ContainsKey(type) || _effects[type] == null)
            _effects[type] = new HashSet<Effect>();

        if (baseEffectSO is PassiveEffectSO passive)
        {
            var effect = passive.GetPassiveEffect(_character);

            effect.Initialize();

            _effects[type].Add(effect);

            // Raised after each passive load; Character recomputes its stats on this event.
            OnPerformedPassiveEffects?.Invoke();

            return effect;
        }

        if (baseEffectSO is ActiveEffectSO active)
        {
            var effect = active.GetActiveEffect(_character, _inputController);

            effect.Initialize();

            // Collects the keys already held by loaded button effects and gives the new effect the
            // first free key in the order Z, X, C. When all three are taken, the effect keeps the
            // key it already had.
            var buttons = new List<ButtonForEffect>();
            if (effect is ActiveEffectOnButton button)
            {
                foreach(var x in _effects)
                {
                    if (x.Value.Count > 0 && x.Value.First() is ActiveEffectOnButton)
                    {
                        foreach(var q in x.Value)
                            if(q is ActiveEffectOnButton buttonEffect)
                                buttons.Add(buttonEffect.buttonForEffect);
                    }
                }


                if(!buttons.Contains(ButtonForEffect.Z))
                    button.buttonForEffect = ButtonForEffect.Z;
                else if(!buttons.Contains(ButtonForEffect.X))
                    button.buttonForEffect = ButtonForEffect.X;
                else if(!buttons.Contains(ButtonForEffect.C))
                    button.buttonForEffect = ButtonForEffect.C;
            }

            _effects[type].Add(effect);

            OnGetActiveButtonEffects?.Invoke();
            OnPerformedActiveEffects?.Invoke();

            return effect;
        }

        return null;
    }

    public void AddEffectWithButton(ActiveEffectSO effect, ButtonForEffect button)
    {
        var type = effect.GetType();

        // An asset that allows only one instance is skipped when its type already has a loaded
        // effect.
        if (!effect.isCanBeMoreThanOne && _effects.ContainsKey(type) && _effects[type].Count != 0)
            return;

        ActiveEffectOnButton buttonEffect =
            effect.GetActiveEffect(_character, _inputController) as ActiveEffectOnButton;

        if(buttonEffect != null)
        {
            buttonEffect.Initialize();

            // Any button effect already on the requested key is disposed and removed first, so the
            // new effect takes that key over. ToList copies the set because removing from a
            // HashSet while enumerating it throws.
            foreach(var x in _effects)
            {
                if(x.Value.Count > 0 && x.Value.First() is ActiveEffectOnButton)
                {
                    foreach(var q in x.Value.ToList())
                    {
                        if(q is ActiveEffectOnButton button2 && button2.buttonForEffect == button)
                        {
                            q.Dispose();
                            x.Value.Remove(q);
                        }
                    }
                }
            }

            buttonEffect.buttonForEffect = button;

            if(!_effects.ContainsKey(type))
                _effects[type] = new HashSet<Effect>();

            _effects[type].Add(buttonEffect);

            OnGetActiveButtonEffects?.Invoke();
        }
    }

    public void AddEffect(BaseEffectSO effect)
    {
        var type = effect.GetType();

        if (!effect.isCanBeMoreThanOne && _effects.ContainsKey(type) && _effects[type].Count != 0)
            return;

        LoadEffect(effect);
    }

    public bool IsCanAddEffect(BaseEffectSO effect)
    {
        Type type = effect.GetType();

        if (!effect.isCanBeMoreThanOne && _effects.ContainsKey(type) && _effects[type].Count != 0)
            return false;

        // For active assets, an instance is built here only to test whether it is a button effect;
        // it is never initialized or stored. The result is true only while fewer than three button
        // effects are loaded, one per key.
        if(effect is ActiveEffectSO active)
        {
            if(active.GetActiveEffect(_character, _inputController) is ActiveEffectOnButton)
            {
                int count = 0;
                foreach(var x in _effects.Values)
                {
                    if(x.Count > 0 && x.First() is ActiveEffectOnButton)
                    {
                        foreach(var effect1 in x)
                        {
                            if(effect1 is ActiveEffectOnButton)
                                count++;
                        }
                    }
                }

                return count < 3;
            }
        }

       
        return true;
    }

    public void AddPassiveEffectWithLifeTime(BaseEffectSO effect, float lifeTime)
    {
        var type = effect.GetType();

        if (!effect.isCanBeMoreThanOne && _effects.ContainsKey(type) && _effects[type].Count != 0)
            return;

        // Loads the asset now and starts a timer that later disposes and removes that same
        // instance. The timer runs on this component, so deactivating or destroying this object
        // stops the removal.
        StartCoroutine(WaitTimeToDestroy(LoadEffect(effect), effect, lifeTime));
    }

    private System.Collections.IEnumerator WaitTimeToDestroy(Effect effect, BaseEffectSO effectSO, float time)
    {
        yield return new WaitForSeconds(time);

        effect.Dispose();

        // Removes the effect from the set keyed by the asset type, the same key LoadEffect used.
        _effects[effectSO.GetType()].Remove(effect);
    }
}
