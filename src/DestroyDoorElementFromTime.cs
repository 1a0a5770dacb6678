/*
 * Shrinks its object's scale to zero as soon as it wakes, then destroys the object.
 */
using System.Collections;
using UnityEngine;

public class DestroyDoorElementFromTime : MonoBehaviour
{

    [SerializeField] float scaleLoseSpeed = 0.3f;

    private void Awake()
    {
        StartCoroutine(DestroyElements());
    }

    IEnumerator DestroyElements()
    {
        var width = transform.localScale;

        float t = 0;
        while (t < 1)
        {
            // t grows by scaleLoseSpeed per second, so the default 0.3 gives a shrink of about 3.3
            // seconds.
            t += scaleLoseSpeed * Time.deltaTime;
            transform.localScale = Vector3.Lerp(width, Vector3.zero, t);
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
