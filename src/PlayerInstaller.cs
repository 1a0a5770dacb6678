/*
 * Binds the camera Transform under the id "Camera", which CamController and PlayerController
 * request, together with the single CamController and the scene's PlayerController.
 */
using Zenject;
using UnityEngine;
public class PlayerInstaller : MonoInstaller
{   
    [SerializeField] private Transform cam;
    public override void InstallBindings()
    {
        Container.Bind<CamController>()
            .To<CamController>()
            .AsSingle();

        Container.Bind<PlayerController>()
            .FromComponentsInHierarchy()
            .AsSingle();
        
        Container.Bind<Transform>()
            .WithId("Camera")
            .FromInstance(cam);
    }
}
