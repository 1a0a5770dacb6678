/*
 * Boss state that stands still and fires kill-zone groups in turn, one each time the spawn
 * interval passes. If the player is close when an interval ends, it hands over to
 * RunAwayFromPlayerBoss instead of spawning.
 */
using UnityEngine;
using UnityEngine.AI;

public class DoDamageToPlayer : BaseState
{
    private Transform _target;
    private NavMeshAgent _agent;
    private Animator _animator;

    private float _distanceForRun;

    /// <summary>
    /// Round-robin index into _destroyers. It survives leaving and re-entering the state, so the
    /// cycle resumes where it stopped.
    /// </summary>
    private int _currentAttack;

    private float _timeToSpawnDestroyer;

    private float _timeSinceSpawn;

    private int isUseEffect = Animator.StringToHash("IsUseEffect");

    private EvilsZoneController[] _destroyers;
    public DoDamageToPlayer(Transform target, Animator animator, NavMeshAgent agent, float distanceForRun, float timeToSpawnDestroyer, EvilsZoneController[] destroyers)
    {
        _agent = agent;
        _animator = animator;
        _target = target;
        _distanceForRun = distanceForRun;
        _timeToSpawnDestroyer = timeToSpawnDestroyer;
        _destroyers = destroyers;
    }

    public override void Enter()
    {
        _agent.isStopped = true;
        SpawnKillZones();
    }

    public void SpawnKillZones()
    {
        _timeSinceSpawn = 0;

        _animator.SetTrigger(isUseEffect);
        _destroyers[_currentAttack].Enable();
        // With 3 groups the order runs 0, 1, 2, 0 and so on.
        _currentAttack = (_currentAttack + 1) % _destroyers.Length;
    }

    public override void Update()
    {
        _timeSinceSpawn += Time.deltaTime;
        if (_timeSinceSpawn > _timeToSpawnDestroyer)
        {
            // Compares the squared distance with _distanceForRun as given, so a value of 25
            // switches when the player is within 5 units.
            if ((_target.position - _agent.transform.position).sqrMagnitude < _distanceForRun)
            {
                fsm.SetState<RunAwayFromPlayerBoss>();
                // Returns so that no zone is spawned on the frame the state is left.
                return;
            }
        }

        if (_timeSinceSpawn > _timeToSpawnDestroyer)
        {
            SpawnKillZones();
        }
    }

    public override void Exit()
    {
        _agent.isStopped = false;
    }
}
