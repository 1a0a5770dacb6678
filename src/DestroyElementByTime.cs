/*
 * Destroys the attached game object once timeToDestroy seconds have passed after Start, using a
 * coroutine delay.
 */
using System.Collections;
using UnityEngine;

public class DestroyElementByTime : MonoBehaviour
{
    [SerializeField]
    private float timeToDestroy = 1f;

    void Start()
    {
        StartCoroutine(Wait());
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(gameObject);
    }
}
