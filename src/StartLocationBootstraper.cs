/*
 * Start room: on the first visit it plays the intro timeline through a separate camera and leaves
 * input off until EndStartAnimation swaps the cameras back and starts game control; later visits
 * use the base entry logic. The battle music is stopped either way.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class StartLocationBootstraper : LocationBootstraper
{
    [SerializeField]
    private PlayableDirector startGameDirectior;
    [SerializeField]
    private GameObject animCamera;
    [SerializeField]
    private Transform restartTarget;



    public override void LoadData(Location loc, LocationDoors playerSpawn)
    {
        ServiceLocator.Instance.GetService<AudioSource>().Stop();
        var l = loc as StartLocation;

        if (l.IsVisit)
        {
            base.LoadData(loc, playerSpawn);
            return;
        }
        l.IsVisit = true;

        var pl = ServiceLocator.Instance.GetService<Player>();
        animCamera.SetActive(true);
        pl.PlayerCamera.gameObject.SetActive(false);
        startGameDirectior.Play();
    }

    public void EndStartAnimation()
    {
        var pl = ServiceLocator.Instance.GetService<Player>();
        pl.PlayerCamera.gameObject.SetActive(true);
        animCamera.SetActive(false);
        pl.Input.StartGameControl();
    }

    /// <summary>
    /// Unlike the base, this does not replay LoadData: it freezes input, moves the player to
    /// restartTarget while the screen is covered, and restores control only after the fade out.
    /// </summary>
    public override void Respawn()
    {
        ServiceLocator.Instance.GetService<GameManager>().IsGameStopped = true;
        var pl = ServiceLocator.Instance.GetService<Player>();
        pl.Input.StopGameControl();

        Fader.Instance.FadeIn(() =>
        {
            pl.SetBaseOnPosition(restartTarget);

            Fader.Instance.FadeOut(() =>
            {
                pl.Input.StartGameControl();
            });
        });
    }
}
