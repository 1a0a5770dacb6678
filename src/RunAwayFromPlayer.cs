/*
 * Shooter state that keeps shooting while it retreats from a nearby player, and goes back to
 * RunToPlayer once the player is out of range.
 */
using UnityEngine;
using UnityEngine.AI;

public class RunAwayFromPlayer : BaseState
{
    private Shooter _shooter;
    private NavMeshAgent _agent;
    public RunAwayFromPlayer(Shooter shooter, NavMeshAgent agent)
    {
        _agent = agent;
        _shooter = shooter;
    }

    public override void Enter()
    {
        _agent.isStopped = false;
        _shooter.StartShoot();
    }

    public override void Update()
    {
        if (_shooter.playerInDistance)
        {
            // The destination is one unit away from the player on the horizontal plane and is
            // recomputed each frame: a shooter at the origin and a player at (3, 5, 4) give (-0.6,
            // 0, -0.8).
            Vector3 pos = _shooter.transform.position - _shooter.Target.transform.position;
            pos.y = 0f;
            pos.Normalize();
            pos += _shooter.transform.position;
            _agent.SetDestination(pos);
        }
        else
        {
            fsm.SetState<RunToPlayer>();
        }
    }

    public override void Exit()
    {
        _agent.isStopped = true;
    }
}
