/*
 * Upgrade room: stops the battle music, gives the terminal this location so it can record a used
 * upgrade, then runs the base entry logic.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UpgradeLocationBootstraper : LocationBootstraper
{
    [SerializeField]
    private UpgradePCInteract upgradePC;

    public override void LoadData(Location loc, LocationDoors playerSpawn)
    {
        ServiceLocator.Instance.GetService<AudioSource>().Stop();
        upgradePC.LoadData(loc as UpgradeLocation);
        base.LoadData(loc, playerSpawn);
    }
}
