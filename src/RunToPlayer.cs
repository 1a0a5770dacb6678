/*
 * Shooter state that chases the player until it has line of sight, then switches to ShootInPlayer.
 */
using UnityEngine;
using UnityEngine.AI;

public class RunToPlayer : BaseState
{
    private Shooter _shooter;
    private NavMeshAgent _agent;
    public RunToPlayer(NavMeshAgent agent, Shooter shooter)
    {
        _shooter = shooter;
        _agent = agent;
    }

    public override void Enter()
    {
        _agent.isStopped = false;
    }

    public override void Update()
    {
        Transform target = _shooter.Target.transform;
        // Casts up to 100 units, ignoring triggers, and the first solid hit must be the target's
        // own GameObject. A player who is farther away or behind cover keeps the chase going.
        if (Physics.Raycast(new Ray(_agent.transform.position,target.position- _agent.transform.position), out RaycastHit hit, 100f, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            if(hit.collider.gameObject == target.gameObject)
            {
                fsm.SetState<ShootInPlayer>();
                return;
            }
        }

        _agent.SetDestination(target.position);
    }

    public override void Exit()
    {
        // Stopping the agent here keeps it still while ShootInPlayer runs.
        _agent.isStopped = true;
    }
}
