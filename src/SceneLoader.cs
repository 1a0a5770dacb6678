/*
 * Plain C# singleton that loads scenes behind the Fader: it covers the screen, loads
 * asynchronously, and refuses new requests while a load or any fade is running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    private static SceneLoader _instance;
    public static SceneLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SceneLoader();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set when a load starts; LoadScene clears it only after the fade out ends, while the other
    /// path clears it as soon as loading completes and leaves the screen covered.
    /// </summary>
    private bool isSceneLoading = false;



    private SceneLoader() { }

    public void LoadScene(string sceneName)
    {
        if (!isSceneLoading && !Fader.Instance.inFade)
        {
            isSceneLoading = true;

            Fader.Instance.FadeIn(() =>
            {
                LoadSceneAsync(sceneName);
            });
        }
    }
    public void LoadSceneWithoutFadeOut(string sceneName)
    {
        if (!isSceneLoading && !Fader.Instance.inFade)
        {
            isSceneLoading = true;

            Fader.Instance.FadeIn(() =>
            {
                LoadSceneAsyncWithoutFadeOut(sceneName);
            });
        }
    }

    private void LoadSceneAsyncWithoutFadeOut(string name) => SceneManager.LoadSceneAsync(name).completed += op => isSceneLoading = false;

    private void LoadSceneAsync(string name) => SceneManager.LoadSceneAsync(name).completed += EndLoadScene;

    public void EndLoadScene(AsyncOperation a)
    {
        // Unsubscribes itself from the finished operation.
        a.completed -= EndLoadScene;
        Fader.Instance.FadeOut(() => isSceneLoading = false);
    }

    
}
