/*
 * Binds the inspector-assigned CoroutinePort instance so other classes can get it injected.
 */
using UnityEngine;
using Zenject;

public class CoroutinePortInstaller : MonoInstaller
{
    public CoroutinePort coroutinePort;
    public override void InstallBindings()
    {
        Container.Bind<CoroutinePort>()
            .FromInstance(coroutinePort);
    }
}
