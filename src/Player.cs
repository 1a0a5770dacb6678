/*
 * Moves the player to spawn points and plays door transitions, in which the camera tweens between
 * the door and its rig with DOTween. LoadData must supply the Character and PlayerController
 * first, since every method here uses them. During a door animation canMove is false and
 * IsInTransition is true until the sequence's final callback.
 */
using UnityEngine;
using Zenject;
using Lean.Pool;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class Player : MonoBehaviour
{
    [SerializeField] private float enterDuration;

    [SerializeField] private Camera playerCamera;
    [SerializeField] private AudioClip enter;
    [SerializeField] private AudioClip exit;
    public Camera PlayerCamera => playerCamera;
    public Character PlayerChar { get; private set; }
    public PlayerController PlayerCtrl { get; private set; }
    public InputController Input { get; private set; }

    public bool IsInTransition {get; private set;}

    [Inject]
    private void Construct(InputController input){
        Input = input;
    }

    public void LoadData(PlayerController controllerPlayer, Character player)
    {
        PlayerChar = player;
        PlayerCtrl = controllerPlayer;
    }

    
    public void SetBaseOnPosition(Transform target){

        PlayerChar.transform.position = target.position;
        // Yaw goes through CamController so its stored yaw matches the spawn heading. Pitch keeps
        // its current value.
        PlayerCtrl.CamController.SetCurrentY(target.eulerAngles.y);

        Transform cam = Camera.main.transform;
        cam.localPosition = Vector3.zero;
        cam.localRotation = Quaternion.identity;

        // This pushes the new position to the physics scene now instead of at the next simulation
        // step.
        Physics.SyncTransforms();
    }
    public void StartExitAnimation(DoorFromRoom door){
        PlayerCtrl.canMove = false;
        IsInTransition = true;
        PlayerChar.transform.position = door.exitPoint.position;
        PlayerCtrl.CamController.SetCurrentY(door.exitPoint.eulerAngles.y);

        Physics.SyncTransforms();

        Sequence sequence = DOTween.Sequence();

        Transform cam = Camera.main.transform;
        // The camera is placed at the door's enter point, turned 180 degrees to face out of the
        // doorway. It is then tweened back to its local origin, which puts it back in the player's
        // view.
        cam.transform.position = door.enterPoint.position;
        cam.transform.rotation = door.enterPoint.rotation * Quaternion.Euler(0, 180, 0);
        
        AudioController effect = Instantiate(Resources.Load<AudioController>("EffectAudio"), transform.position, Quaternion.identity);
        effect.SetAudioClip(exit);
        effect.Play();

        sequence.Append(cam.DOLocalMove(Vector3.zero, enterDuration))
            .Join(cam.DOLocalRotateQuaternion(Quaternion.identity, enterDuration))
            .AppendCallback(() => {
                // Input and the game's unpaused state are restored only after the camera lands.
                // Input was stopped by StartEnterAnimation.
                Input.StartGameControl();
                ServiceLocator.Instance.GetService<GameManager>().IsGameStopped = false;
                IsInTransition = false;
                PlayerCtrl.canMove = true;
            }); 
    }
    public void StartEnterAnimation(DoorFromRoom door){
        PlayerCtrl.canMove = false;
        IsInTransition = true;
        // Input stays stopped after this animation ends. Only StartExitAnimation starts it again.
        Input.StopGameControl();

        Sequence sequence = DOTween.Sequence();

        Transform cam = Camera.main.transform;

        AudioController effect = Instantiate(Resources.Load<AudioController>("EffectAudio"), transform.position, Quaternion.identity);
        effect.SetAudioClip(enter);
        effect.Play();

        // These are world-space tweens that carry the camera onto the door's transform.
        sequence.Append(cam.DOMove(door.transform.position, enterDuration))
            .Join(cam.DORotateQuaternion(door.transform.rotation, enterDuration))
            .AppendCallback(() => {
                IsInTransition = false;
                PlayerCtrl.canMove = true;
            }); 
    }

}
