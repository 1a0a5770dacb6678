/*
 * Closes the application through Application.Quit when ExitOnClick is called.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{
    public void ExitOnClick() {
        Application.Quit();
    }
}
