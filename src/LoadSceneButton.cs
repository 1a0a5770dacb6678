/*
 * Entry points for UI buttons, passing a scene name straight to the SceneLoader singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneButton : MonoBehaviour
{
    public void LoadScene(string name) => SceneLoader.Instance.LoadScene(name);
    public void LoadSceneWitoutFadeOut(string name) => SceneLoader.Instance.LoadSceneWithoutFadeOut(name);
}
