/*
 * Plays one kill zone's warning, attack and cool-down phases each time Use is called. The damage
 * collider is on only during the attack phase.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class EvilZoneController : MonoBehaviour
{
    [SerializeField] private KillOnCollide destroyer;
    [SerializeField] private VisualEffect wait;
    [SerializeField] private VisualEffect attack;

    [SerializeField] private float timeToAttack;
    [SerializeField] private float timeAttack;
    [SerializeField] private float timeAfterAttack;


    private Coroutine cor;

    /// <summary>
    /// A previous run is stopped before the new one starts.
    /// </summary>
    public void Use()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(Wait());
    }

    /// <summary>
    /// Deactivating this GameObject stops the coroutine, so the owning group's timings bound how
    /// far a run gets.
    /// </summary>
    private IEnumerator Wait()
    {
        wait.Play();
        yield return new WaitForSeconds(timeToAttack);

        wait.Stop();
        attack.Play();
        destroyer.gameObject.SetActive(true);
        yield return new WaitForSeconds(timeAttack);

        destroyer.gameObject.SetActive(false);
        attack.Stop();
        
        yield return new WaitForSeconds(timeAfterAttack);
    }
}
