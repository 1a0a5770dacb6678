using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Upgrade room. It stops the music and gives the terminal this location's state.
/// </summary>
public class UpgradeLocationBootstraper : LocationBootstraper
{
    [SerializeField]
    private UpgradePCInteract upgradePC;

    public override void LoadData(Location loc, LocationDoors playerSpawn)
    {
        ServiceLocator.Instance.GetService<AudioSource>().Stop();
        var l = loc as UpgradeLocation;
        // The terminal reads UpgradeUsed from the location, so a used terminal stays locked on
        // later visits.
        upgradePC.LoadData(l);
        base.LoadData(loc, playerSpawn);
    }
}
