/*
 * Plays one clip on a spawned object and destroys that object on a timer. Start sets a default
 * timeout, and SetAudioClip restarts the timer at the clip's length, so the object lasts as long
 * as the sound.
 */
using System.Collections;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    [SerializeField]private AudioSource audioSource;

    [SerializeField] private float baseDestroyTime = 10;

    private Coroutine _coroutine;

    public bool IsPlaying => audioSource.isPlaying;

    private void Start()
    {
        // When SetAudioClip runs in the same frame as Instantiate, it runs before Start, and this
        // null check keeps Start from replacing the clip-length timer.
        if(_coroutine == null)
            _coroutine =  StartCoroutine(WaitDestroy(baseDestroyTime));
    }

    /// <summary>
    /// Stops any pending timer first, so only the latest call decides when the object is destroyed.
    /// </summary>
    public void DestroyByTime(float t)
    {
        if(_coroutine != null)
            StopCoroutine(_coroutine);

        _coroutine = StartCoroutine(WaitDestroy(t));
    }

    public IEnumerator WaitDestroy(float t)
    {
        yield return new WaitForSeconds(t);
        Destroy(gameObject);
    }

    public void SetAudioClip(AudioClip clip)
    {
        audioSource.clip = clip;
        DestroyByTime(clip.length);
    }

    public void Play()
    {
        audioSource.Play();
    }

    public void Stop()
    {
        audioSource.Stop();
    }

}
