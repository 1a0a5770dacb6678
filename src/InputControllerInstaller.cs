/*
 * Zenject installer that binds one shared InputController for the container.
 */
using UnityEngine;
using Zenject;

public class InputControllerInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<InputController>().AsSingle();
    }
}
