/*
 * Passes OnReload on to the Shooter's EndReload, which refills its ammo.
 */
using UnityEngine;

public class ShooterReactor : MonoBehaviour
{
    [SerializeField] Shooter shooter;

    public void OnReload()
    {
        shooter.EndReload();
    }
}
