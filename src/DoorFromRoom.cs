/*
 * A room-exit door on the GameManager's grid of locations. Initialize reads the current location's
 * door bit masks and spawns a closed door, a breakable door, or nothing when the door was already
 * broken. As a camera interactable, pointing at the door shows a fill ring that tracks it on
 * screen. Holding the interaction fills the ring over timeToOpen, and releasing after it is full
 * plays the player's enter animation and fades to the next room. DestroyDoor marks the break in
 * this location and in the neighbouring one, so both sides of the shared wall see it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoorFromRoom : MonoBehaviour, CamInteractions.IInteract
{
    [SerializeField] LocationDoors door;
    [SerializeField] Image uiInteractZone;
    [SerializeField] float timeToOpen;

    [SerializeField] bool isUsable = true;

    public Transform exitPoint;
    public Transform enterPoint;

    [SerializeField] Transform doorParent;
    [SerializeField] DoorDestroyLogic destroyableDoor;
    [SerializeField] GameObject closedDoor;


    public LocationDoors Door => door;

    public bool isCanOpen { get; set; } = true;

    bool isOpen;
    bool isDestroyed;
    bool isVisit = false;
    float currentTime = 0;
    bool isPointered = false;

    private void Update()
    {
        if (isPointered)
        {
            // While pointed at, the fill ring is moved each frame to the door's screen position.
            uiInteractZone.rectTransform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
        }
    }

    public void SetOpen(LocationDoors doors)
    {
        // door is a flag value, and the door counts as open when any of its bits are set in the
        // mask. For example, a Left door with a mask of Left|Forward gives a non-zero result, so
        // it is open.
        isOpen = (door&doors) > 0;
    }

    public void SetDoorDestroyed(LocationDoors doors)
    {
        isDestroyed = (door & doors) > 0;
    }

    public void Initialize()
    {
        GameManager gm = ServiceLocator.Instance.GetService<GameManager>();

        var currentLocation = gm.GetLocation(gm.CurrentRow, gm.CurrentColumn);

        SetOpen(currentLocation.doors);
        SetDoorDestroyed(currentLocation.destroyedDoors);

        Debug.Log($"{currentLocation.doors} && {currentLocation.destroyedDoors}");

        // A door that is not open gets the closed-door prefab and stops here. An open door that is
        // already destroyed spawns nothing, which leaves the passage clear.
        if (!isOpen)
        {
            Instantiate(closedDoor, doorParent);
            return;
        }


        if (!isDestroyed)
        {
            var door = Instantiate(destroyableDoor, doorParent);
            door.LoadData(this);
        }
    }


    public void DestroyDoor()
    {
        // An unusable door records nothing in either location.
        if (!isUsable) return;

        GameManager gm = ServiceLocator.Instance.GetService<GameManager>();

        gm.GetLocation(gm.CurrentRow, gm.CurrentColumn).destroyedDoors |= door;

        // Neighbours are found as follows: Forward is row+1, Backward is row-1, Left is column-1
        // and Right is column+1. The neighbour gets the opposite bit. A combined Forward|Backward
        // door, or any other combination, updates only the current location.
        switch (door)
        {
            case LocationDoors.Forward|LocationDoors.Backward:

                break;
            case LocationDoors.Forward:
                gm.GetLocation(gm.CurrentRow + 1, gm.CurrentColumn).destroyedDoors |= LocationDoors.Backward;
                break;
            case LocationDoors.Backward:
                gm.GetLocation(gm.CurrentRow - 1, gm.CurrentColumn).destroyedDoors |= LocationDoors.Forward;
                break;
            case LocationDoors.Left:
                gm.GetLocation(gm.CurrentRow, gm.CurrentColumn - 1).destroyedDoors |= LocationDoors.Right;
                break;
            case LocationDoors.Right:
                gm.GetLocation(gm.CurrentRow, gm.CurrentColumn + 1).destroyedDoors |= LocationDoors.Left;
                break;
        }
    }

    public void OnPointerEnter()
    {
        // Every interaction entry point is ignored while the door is closed, unusable or blocked
        // by isCanOpen.
        if (!isOpen || !isUsable || !isCanOpen) return;
        uiInteractZone.gameObject.SetActive(true);

        isPointered = true;
    }

    public void OnPointerExit()
    {
        if (!isOpen || !isUsable || uiInteractZone == null || !isCanOpen) return;
        uiInteractZone.gameObject.SetActive(false);

        isPointered = false;
    }

    public void OnInteract()
    {
        if (!isOpen || !isUsable || !isCanOpen) return;
        currentTime = 0;
        uiInteractZone.fillAmount= 0;
    }

    public bool UpdateInteractProgress(float t)
    {
        if (!isOpen || !isUsable || !isCanOpen) return true;
        // Each call adds t/timeToOpen. With timeToOpen = 2 and t = 0.5 per call, four calls bring
        // the progress to 1.
        currentTime += t / timeToOpen;
        uiInteractZone.fillAmount = currentTime;
        // The result is also kept in isVisit, which OnStopInteract reads to decide whether to
        // leave the room.
        return isVisit = (currentTime >= 1);
    }

    public void OnStopInteract()
    {
        if (!isOpen || !isUsable || !isCanOpen) return;
        // Leaving happens only if progress reached 1 before the interaction stopped, but the fill
        // is reset either way.
        if (isVisit)
            NextFloor();
        uiInteractZone.fillAmount = 0;
    }

    void NextFloor()
    {
        ServiceLocator.Instance.GetService<Player>().StartEnterAnimation(this);
        // The room switch is not done here; it is passed to Fader.FadeIn as a callback.
        Fader.Instance.FadeIn(() => { ServiceLocator.Instance.GetService<GameManager>().NextRoom(door); });
    }

}
