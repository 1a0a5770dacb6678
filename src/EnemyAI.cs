/*
 * Drives an enemy with an FSM of shooting, reloading and moving states, all built from its Shooter
 * and NavMeshAgent. The FSM starts in RunAwayFromPlayer, and the current state is ticked every
 * frame.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Shooter), typeof(NavMeshAgent))]
public class EnemyAI : MonoBehaviour
{

    FSM fsm = new FSM();

    private void Awake()
    {
        var shooter = GetComponent<Shooter>();
        var agent = GetComponent<NavMeshAgent>();
        fsm.AddState(new ShootInPlayer(shooter));
        fsm.AddState(new ReloadState(shooter));
        fsm.AddState(new RunAwayFromPlayer(shooter, agent));
        fsm.AddState(new RunToPlayer(agent, shooter));
        fsm.SetState<RunAwayFromPlayer>();
    }

    private void Update()
    {
        fsm.Update();
    }
}
