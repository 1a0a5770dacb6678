/*
 * Swaps the main menu panel for the about panel and back by toggling which of the two is active.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private GameObject aboutUs;

    public void OpenAboutUs() {
        mainMenu.SetActive(false);
        aboutUs.SetActive(true);
    }

    public void CloseAdoutUs() {
        mainMenu.SetActive(true);
        aboutUs.SetActive(false);
    }
}
