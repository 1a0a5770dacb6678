/*
 * Destroys its own GameObject timeToDestroy seconds after Start (20 by default), then asks Unity
 * to release assets that nothing references anymore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeleteResourceAfterTime : MonoBehaviour
{
    [SerializeField]
    private float timeToDestroy = 20;

    private void Start()
    {
        StartCoroutine(Destroy());   
    }

    private IEnumerator Destroy()
    {
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
