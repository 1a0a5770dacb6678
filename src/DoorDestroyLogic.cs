/*
 * Reacts to the death of a breakable door Character. It spawns debris where the door stood, plays
 * a clip through a new effect-audio instance, asks the owning DoorFromRoom to record the break,
 * and then destroys the door object.
 */
using UnityEngine;

public class DoorDestroyLogic : MonoBehaviour
{
    DoorFromRoom _dfr;

    [SerializeField] AudioClip clip;

    [SerializeField] Character door;

    [SerializeField] GameObject destroyDoorPref;

    private void OnEnable()
    {
        door.OnDeath += Death;
    }
    private void OnDisable()
    {
        door.OnDeath -= Death;
    }

    /// <summary>
    /// DoorFromRoom calls this right after spawning the door, because Death needs _dfr to record
    /// the break.
    /// </summary>
    public void LoadData(DoorFromRoom dfr)
    { 
        _dfr = dfr;
    }

    private void Death(Character sender)
    {
        var debris = Instantiate(destroyDoorPref);
        debris.transform.parent = door.transform.parent;
        debris.transform.localPosition = door.transform.localPosition;
        // The debris gets a fixed 180° turn about Y in the parent's space; the door's own rotation
        // is not copied.
        debris.transform.localRotation = Quaternion.Euler(0, 180, 0);

        AudioController audioController = Instantiate(Resources.Load<AudioController>("EffectAudio"), gameObject.transform.position, Quaternion.identity);
        audioController.SetAudioClip(clip);
        audioController.Play();

        _dfr.DestroyDoor();
        Destroy(door.gameObject);
    }
}
