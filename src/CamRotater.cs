/*
 * Tilts the camera from player motion: sway from the controller's movement direction and vertical
 * speed, plus a pitch kick played from the config's punch curve. Update eases the stored sway
 * rotation toward its target, then stacks the punch pitch on top. OnPerformGameControl sets
 * isActive, and while it is false the camera rotation is left untouched. LoadData must run before
 * the first active Update.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class CamRotater : MonoBehaviour
{
    
    [SerializeField] private Transform cam;

    private bool isActive = true;
    private PlayerController _playerController;
    private CamConfig _config;
    private InputController _inputController;
    private Quaternion _rotation;
    private float _punchPitch;
    private Coroutine _punchCoroutine;

    [Inject]
    private void Construct(InputController inputController){
        _inputController = inputController;
    }

    public void LoadData(CamConfig config, PlayerController controller){
        _config = config;
        _playerController = controller;
    }

    private void OnEnable() {
        _inputController.OnPerformGameControl += ControlPerformed;  
    }

    private void OnDisable(){
        _inputController.OnPerformGameControl -= ControlPerformed;
    }
    private void ControlPerformed(bool isActivate){
        isActive = isActivate;
    }
    public void Punch(){
        // Restarting the coroutine makes a new punch start from the beginning of the curve instead
        // of overlapping the old one.
        if(_punchCoroutine != null) StopCoroutine(_punchCoroutine);

        _punchCoroutine = StartCoroutine(DoPunchPitch());

    }

    private IEnumerator DoPunchPitch(){
        float t = 0;

        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // t grows by frame time, so the curve plays over about one second. The pitch is reset to
        // zero once t passes 1.
        while(t<=1){
            yield return wait;

            t+=Time.deltaTime;

            _punchPitch = _config.punch.Evaluate(t) * _config.punchForce;
        }

        _punchPitch = 0;
    }

    private void Update() {

        if(isActive){
            // Moving forward with CurrentDir (0, 1) and strength 3 pitches 3 degrees. Strafing
            // right with (1, 0) rolls -3 degrees. Vertical speed adds at most ±1 degree of pitch.
            Vector2 sway = _playerController.CurrentDir * _config.walkRotateStrength;
            
            
            _rotation = Quaternion.RotateTowards(
                _rotation,
                Quaternion.Euler(sway.y + Mathf.Clamp(_playerController.VerticalSpeed, -1, 1), 0, -sway.x),
                _config.walkRotateSpeed * Time.deltaTime
            );



            cam.localRotation = _rotation * Quaternion.Euler(_punchPitch, 0, 0);
        }
    }
}
