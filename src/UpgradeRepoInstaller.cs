/*
 * Zenject installer binding one UpgradeRepository built from the inspector's effects;
 * GetRandomEffect picks uniformly because Random.Range excludes the upper bound, and it needs a
 * non-empty array.
 */
using UnityEngine;
using Zenject;

public class UpgradeRepoInstaller : MonoInstaller
{
    [SerializeField]
    private BaseEffectSO[] effects;

    public override void InstallBindings()
    {
        Container.Bind<UpgradeRepository>().FromInstance(new UpgradeRepository(effects));
    }
}

public class UpgradeRepository
{
    private BaseEffectSO[] _effects;

    public UpgradeRepository(BaseEffectSO[] effectSO)
    {
        _effects = effectSO;
    }

    public BaseEffectSO GetRandomEffect() => _effects[Random.Range(0, _effects.Length)];
   
}
