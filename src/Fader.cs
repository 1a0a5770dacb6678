/*
 * Full-screen fade overlay kept as a lazily created singleton, loaded from the Fader resource and
 * kept across scene loads; it tweens the material's _FadeCof between -1 (clear) and 1 (covered). A
 * fade is in progress while twn is set, and FadeIn and FadeOut ignore calls until it ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Fader : MonoBehaviour
{
    private static Fader _instance;

    [SerializeField]
    private float fadeSpeed = 1f;

    
    [SerializeField]
    private UnityEngine.UI.Image img;

    [SerializeField]
    private Material mat;

    private Tweener twn;

    public static Fader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Instantiate(Resources.Load<Fader>("Fader"));
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    public bool inFade => twn != null;

    public void SetFaded(bool faded)
    {
        if (!inFade)
        {
            mat.SetFloat("_FadeCof", faded ? 1f : -1f);
            img.raycastTarget = faded;
        }
    }

    public void FadeIn(System.Action callBack)
    {
        if (!inFade)
        {
            twn = mat.DOFloat(1f, "_FadeCof", fadeSpeed).Play();
            img.raycastTarget = true;
            StartCoroutine(WaitFadeInOut(callBack, true));
        }
    }

    public void FadeOut(System.Action callBack)
    {
        if (!inFade)
        {
            twn = mat.DOFloat(-1f, "_FadeCof", fadeSpeed).Play();
            StartCoroutine(WaitFadeInOut(callBack, false));
        }
    }

    /// <summary>
    /// Skips the in-progress check and stops pending completion coroutines, so their callbacks
    /// never run.
    /// </summary>
    public void ForceFadeOut(System.Action callBack)
    {
        StopAllCoroutines();
        twn = mat.DOFloat(-1f, "_FadeCof", fadeSpeed).Play();
        StartCoroutine(WaitFadeInOut(callBack, false));
    }


    private IEnumerator WaitFadeInOut(System.Action callBack, bool blockRaycast)
    {
        yield return new WaitUntil(() => twn.AsyncWaitForCompletion().IsCompleted);
        img.raycastTarget = blockRaycast;
        // Cleared before the callback so the callback can start the next fade, as Respawn does by
        // fading out inside its fade-in callback.
        twn = null;
        callBack?.Invoke();
    }
}
