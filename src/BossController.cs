/*
 * Builds the boss's state machine from inspector values on Start and steps it every frame; the
 * boss begins in DoDamageToPlayer.
 */
using UnityEngine;
using UnityEngine.AI;

public class BossController : MonoBehaviour
{
    public Character character;
    public GameObject destroyer;
    public Animator animator;
    public NavMeshAgent agent;

    public float timeToSpawnDestroyer;

    public float distanceForBreakDist = 100f;

    public float distanceForRun = 25f;

    public float timeToSpawn = 3f;

    public Material mat;

    public float matMax = 3f;
    public float matMin = -1f;

    private FSM fsm;

    private void Start()
    {
        fsm = new FSM();

        // Collects the active kill-zone groups in no guaranteed order. DoDamageToPlayer indexes
        // this array on entry, so at least one group must be present.
        EvilsZoneController[] destroyers = FindObjectsByType<EvilsZoneController>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        // Requires a Player to be registered with the service locator before this Start runs.
        Transform target = ServiceLocator.Instance.GetService<Player>().transform;
        fsm.AddState(new DoDamageToPlayer(target, animator, agent, distanceForRun, timeToSpawn, destroyers));
        fsm.AddState(new RunAwayFromPlayerBoss(target, animator, agent, distanceForBreakDist, timeToSpawnDestroyer, destroyer));

        fsm.SetState<DoDamageToPlayer>();
    }

    private void Update()
    {
        fsm.Update();
    }
}
