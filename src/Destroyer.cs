/*
 * Runs a one-shot attack on enable. A warning effect plays while a material highlight rises, then
 * the damage collider and attack effect are active, then the highlight falls and the object
 * destroys itself. The total lifetime is timeToAttack + timeAttack + timeAfterAttack, for example
 * 1 + 0.5 + 1 = 2.5 s.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class Destroyer : MonoBehaviour
{
    [SerializeField] private Material mat;

    [SerializeField] private KillOnCollide destroyer;
    [SerializeField] private VisualEffect wait;
    [SerializeField] private VisualEffect attack;

    [SerializeField] private float timeToAttack;
    [SerializeField] private float timeAttack;
    [SerializeField] private float timeAfterAttack;

    [SerializeField] private float maxMatValue;
    [SerializeField] private float minMatValue;

    private Coroutine cor;

    private void OnEnable()
    {
        // Resets the highlight so each run starts from minMatValue. The tweens write to the
        // referenced material itself, so every renderer using that material changes too.
        mat.SetFloat("_YHightLightMax", minMatValue);

        if(cor != null)
        {
            cor = null;
        }

        cor = StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        mat.DOFloat(maxMatValue, "_YHightLightMax", timeToAttack);
        wait.Play();
        yield return new WaitForSeconds(timeToAttack);

        wait.Stop();
        attack.Play();
        destroyer.gameObject.SetActive(true);
        yield return new WaitForSeconds(timeAttack);

        destroyer.gameObject.SetActive(false);
        attack.Stop();
        mat.DOFloat(minMatValue, "_YHightLightMax", timeAfterAttack);
        yield return new WaitForSeconds(timeAfterAttack);

        Destroy(this.gameObject);
    }
}
