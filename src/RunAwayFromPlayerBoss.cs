/*
 * Boss FSM state that backs away from its target while close and spawns a destroyer object at the
 * target's position at intervals. Once far enough away it switches to DoDamageToPlayer. Enter
 * resumes the agent and the walk animation, and Exit stops both.
 */
using UnityEngine;
using UnityEngine.AI;

public class RunAwayFromPlayerBoss : BaseState
{
    Transform _target;
    NavMeshAgent _agent;
    Animator _animator;

    float _distanceForBreak;
    float _timeToSpawnDestroyer;
    float _timeSinceSpawn;

    int isWalk = Animator.StringToHash("IsWalk");

    GameObject _destroyer;

    public RunAwayFromPlayerBoss(Transform target, Animator animator, NavMeshAgent agent, float distanceForBreak, float timeToSpawnDestroyer, GameObject destroyer)
    {
        _agent = agent;
        _target = target;

        _distanceForBreak = distanceForBreak;
        _timeToSpawnDestroyer = timeToSpawnDestroyer;

        _destroyer = destroyer;
        _animator = animator;
    }

    public override void Enter()
    {
        _agent.isStopped = false;
        _animator.SetBool(isWalk, true);
        _timeSinceSpawn = 0;
    }

    public override void Update()
    {
        var temp = _agent.transform.position - _target.position;
        temp.y = 0;
        temp.Normalize();

        // The destination is one unit from the boss, directly away from the target, and it is
        // recomputed every frame.
        temp += _agent.transform.position;

        _agent.SetDestination(temp);

        _timeSinceSpawn += Time.deltaTime;


        // _distanceForBreak is compared with a squared distance, so a value of 25 means 5 units.
        if ((_target.position - _agent.transform.position).sqrMagnitude > _distanceForBreak)
        {
            fsm.SetState<DoDamageToPlayer>();
        }
        else
        {
            // Spawning only happens while the boss is near. With _timeToSpawnDestroyer = 3, a
            // destroyer appears about every 3 seconds, and Enter restarts the timer.
            if (_timeSinceSpawn > _timeToSpawnDestroyer)
            {
                Object.Instantiate(_destroyer, _target.position, Quaternion.identity);
                _timeSinceSpawn = 0;
            }
        }
    }

    public override void Exit()
    {
        _animator.SetBool(isWalk, false);
        _agent.isStopped = true;
    }
}
