using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Shooter), typeof(NavMeshAgent))]
public class EnemyAI : MonoBehaviour
{

    /// <summary>
    /// States are keyed by type, so each state type can be added only once without a tag.
    /// </summary>
    FSM fsm = new FSM();

    private void Awake()
    {
        var shoot = GetComponent<Shooter>();
        var agent = GetComponent<NavMeshAgent>();
        fsm.AddState(new ShootInPlayer(shoot));
        fsm.AddState(new ReloadState(shoot));
        fsm.AddState(new RunAwayFromPlayer(shoot, agent));
        fsm.AddState(new RunToPlayer(agent, shoot));
        // The enemy starts by fleeing; the states switch among themselves through fsm.
        fsm.SetState<RunAwayFromPlayer>();
    }

    private void Update()
    {
        fsm.Update();
    }
}
