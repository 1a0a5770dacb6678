/*
 * Fires a group of kill zones together and drives one material highlight over the group's own
 * timings. Enable activates and starts each zone. The highlight then rises, holds through the
 * attack and falls, after which every zone is deactivated.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class EvilsZoneController : MonoBehaviour
{
    [SerializeField] private EvilZoneController[] controllers;

    [SerializeField] private Material mat;

    [SerializeField] private float timeToAttack;
    [SerializeField] private float timeAttack;
    [SerializeField] private float timeAfterAttack;

    [SerializeField] private float maxMatValue;
    [SerializeField] private float minMatValue;

    public void Enable()
    {
        foreach (var item in controllers)
        {
            // Activation comes first because a coroutine cannot start on an inactive object.
            item.gameObject.SetActive(true);
            item.Use();
        }

        mat.SetFloat("_YHightLightMax", minMatValue);
        StartCoroutine(EvilZones());
    }

    private IEnumerator EvilZones()
    {
        mat.DOFloat(maxMatValue, "_YHightLightMax", timeToAttack);
        // Holds the highlight at its peak through the attack phase: with 1 and 0.5, it fades after
        // 1.5 s.
        yield return new WaitForSeconds(timeToAttack + timeAttack);
        mat.DOFloat(minMatValue, "_YHightLightMax", timeAfterAttack);
        yield return new WaitForSeconds(timeAfterAttack);

        foreach (var item in controllers)
        {
            item.gameObject.SetActive(false);
        }
    }
}
