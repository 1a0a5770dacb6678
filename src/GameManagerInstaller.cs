/*
 * Zenject installer binding one GameManager, built from the inspector grid size and location
 * assets, as an instance.
 */
using UnityEngine;
using Zenject;

public class GameManagerInstaller : MonoInstaller
{
    public int rows = 10, columns = 10;
    public LocationSO[] locs;

    public override void InstallBindings()
    {
        Container.Bind<GameManager>().FromInstance(new GameManager(rows, columns, locs));
    }
}
