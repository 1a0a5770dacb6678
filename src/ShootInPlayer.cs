/*
 * Shooter state that shoots until ammo runs out, then retreats if the player is close or reloads
 * if not.
 */
using UnityEngine;

public class ShootInPlayer : BaseState
{
    private Shooter _shooter;

    public ShootInPlayer(Shooter shooter)
    {
        _shooter = shooter;
    }

    public override void Enter()
    {
        _shooter.StartShoot();
    }

    public override void Update()
    {
        // Checks for exactly zero, so the state ends only when ammoCount reaches 0.
        if(_shooter.ammoCount == 0)
        {
            if (_shooter.playerInDistance)
            {
                fsm.SetState<RunAwayFromPlayer>();
            }
            else
            {
                fsm.SetState<ReloadState>();
            }
        }
    }

    public override void Exit()
    {
    }
}
