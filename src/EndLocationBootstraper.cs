/*
 * Final room: stops the battle music and always brings the player in through the forward door,
 * skipping the base entry logic; Respawn restores game control and loads the end scene through the
 * fading SceneLoader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndLocationBootstraper : LocationBootstraper
{
    private void SpawnPlayer(DoorFromRoom spawn) => ServiceLocator.Instance.GetService<Player>().StartExitAnimation(spawn);

    public override void LoadData(Location loc, LocationDoors playerSpawn)
    {
        ServiceLocator.Instance.GetService<AudioSource>().Stop();
        SpawnPlayer(DoorFWD);
    }


    public override void Respawn()
    {
        ServiceLocator.Instance.GetService<InputController>().StartGameControl();
        SceneLoader.Instance.LoadScene("EndGameScene");
    }
}
