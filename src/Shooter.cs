/*
 * Enemy gun. StartShoot fires one shot every timeBetweenShoot seconds until ammo runs out, while a
 * parallel coroutine turns the body toward the target. Each shot raycasts toward the target with
 * random spread and moves a shared tracer to the hit point. Only after that does it damage a hit
 * Character or place a decal. Ammo starts at zero, and within this class only EndReload refills
 * it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Shooter : MonoBehaviour
{
    [SerializeField] float timeBetweenShoot;
    [SerializeField] float rotateSpeed = 100;
    [SerializeField] float distanceSqrToPlayer;
    [SerializeField] float angleOfRecoil;

    [SerializeField] int baseAmmo = 20;

    [SerializeField] float bulletDistance;
    [SerializeField] Animator animator;
    [SerializeField] float tracerDuration;
    [SerializeField] Transform gun;
    [SerializeField] TrailRenderer tracerLine;
    [SerializeField] GameObject decal;

    [SerializeField] AudioSource shot;


    Coroutine shootCoroutine;
    public int ammoCount { get; private set; } = 0;
    /// <summary>
    /// distanceSqrToPlayer is compared with a squared distance, so 100 means 10 units.
    /// </summary>
    public bool playerInDistance => (_target.transform.position - transform.position).sqrMagnitude < distanceSqrToPlayer;

    TrailRenderer trail;
    Character _shooter;
    Character _target;
    public Character Target => _target;

    private void Start()
    {
        _shooter = GetComponent<Character>();
        // The target is whichever Character the ServiceLocator holds.
        _target = ServiceLocator.Instance.GetService<Character>();
    }

    public void Reload()
    {
        animator?.SetTrigger("Reload");
    }

    public void EndReload()
    {
        ammoCount = baseAmmo;
    }

    public void StartShoot()
    {
        shootCoroutine = StartCoroutine(DoShoot());
    }

    IEnumerator DoShoot()
    {
        WaitForSeconds wait = new WaitForSeconds(timeBetweenShoot);

        Coroutine rotateCr = StartCoroutine(RotateToTarget());
        var player = ServiceLocator.Instance.GetService<Player>();
        var gm = ServiceLocator.Instance.GetService<GameManager>();
        // With zero ammo the loop never runs, and the rotation coroutine is stopped at once.
        while (ammoCount > 0)
        {
            yield return wait;
            // During a player transition or a stopped game, the loop keeps waiting without
            // spending ammo.
            if (player.IsInTransition||gm.IsGameStopped) continue;
            ammoCount--;
            shot.Play();
            animator?.SetTrigger("Shoot");
            // Each shot runs in its own coroutine, so its tracer can move during the next wait.
            StartCoroutine(DoShot());
        }
        StopCoroutine(rotateCr);
    }

    IEnumerator DoShot()
    {
        Vector3 dir = _target.gameObject.transform.position - _shooter.gameObject.transform.position;
        dir.Normalize();
        dir *= bulletDistance;
        // Spread turns the aim about Y and Z by up to ±angleOfRecoil degrees each.
        dir = Quaternion.Euler(0, UnityEngine.Random.Range(-angleOfRecoil, angleOfRecoil), UnityEngine.Random.Range(-angleOfRecoil, angleOfRecoil)) * dir;
        RaycastHit hit;
        // A miss within bulletDistance produces no tracer, damage or decal.
        if(Physics.Raycast(new Ray(_shooter.gameObject.transform.position, dir), out hit, bulletDistance, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            System.Action act;
            if (hit.collider.gameObject.TryGetComponent<Character>(out Character character))
            {
                act = () => { character.GetDamage(_shooter.CurrentDamage, _shooter); };
            }
            else
            {
                act = () => { SceneManager.MoveGameObjectToScene(Instantiate(decal, hit.point, Quaternion.FromToRotation(Vector3.forward, -hit.normal)), gameObject.scene); };
            }

            WaitForEndOfFrame wait = new WaitForEndOfFrame();


            float t = 0;
            // One trail is created when first needed, moved into this scene, and reused by every
            // later shot.
            if(trail == null)
            {
                trail = Instantiate(tracerLine, gun.position, gun.rotation);
                SceneManager.MoveGameObjectToScene(trail.gameObject, gameObject.scene);
            }
            trail.emitting = false;
            trail.transform.position = gun.position;
            trail.emitting = true;
            while (t <= 1)
            {
                yield return wait;
                // With tracerDuration = 0.1, t passes 1 after about 0.1 seconds of frames.
                t += Time.deltaTime / tracerDuration;
                trail.transform.position = Vector3.Lerp(gun.position, hit.point, t);
            }
            trail.emitting = false;
            trail.transform.position = gun.position;
            // The hit effect waits until the tracer arrives. The Character was chosen at raycast
            // time, and damage uses the shooter's CurrentDamage from that moment.
            act();
        }
    }

    IEnumerator RotateToTarget()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (true)
        {
            yield return wait;
            var temp = _target.transform.position - transform.position;
            temp.y = 0;

            // Turns at most rotateSpeed degrees per second, and only about the vertical axis,
            // because the height offset is zeroed.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(temp, Vector3.up), rotateSpeed * Time.deltaTime);
        }
    }
}
