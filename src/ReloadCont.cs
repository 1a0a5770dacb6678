/*
 * Passes OnEndReload on to the Shooter, which refills its ammo.
 */
using UnityEngine;

public class ReloadCont : MonoBehaviour
{
    [SerializeField] Shooter shooter;

    public void OnEndReload()
    {
        shooter.EndReload();
    }
}
