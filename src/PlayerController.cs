/*
 * Drives a CharacterController each frame. Horizontal intent eases toward the input direction, is
 * turned to the camera's yaw and bent along the ground normal. Vertical speed from gravity and
 * jumps is added, along with a decaying punch vector. Input events only set fields, through the
 * subscriptions made in Initialize, and Update reads them. Construct caches the standing capsule
 * height, center and camera offset that the sit coroutine returns to. LoadData must run before the
 * first Update.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

public class PlayerController : MonoBehaviour, IDisposable
{
    private InputController _controller;
    private Character _character;
    
    private Transform _cam;
    private CamRotater _camRotater;
    private CamController _camController;
    private PlayerConfig _config;
    

    private CharacterController _cc;

    private Vector2 _targetDir;
    private Vector2 _currentDir;
    private Vector3 _punchDir;

    /// <summary>
    /// Vertical speed: positive is up.
    /// </summary>
    private float _verticalSpeed;
    private bool _isRunning;
    private bool _isSit;
    private Coroutine _coroutine;

    private float _height;
    private float _center;
    private float _camOffset;
    private int _currentJump;
    /// <summary>
    /// This is the number of jumps allowed before landing. With a count of 2, one ground jump and
    /// one air jump pass and a third is refused until landing resets _currentJump.
    /// </summary>
    private int _jumpCounts = 1;

    private readonly int SpeedId = Animator.StringToHash("Speed");


    [HideInInspector]
    public bool canMove = true;

    private bool wasGrounded = false;
    public CamController CamController => _camController;
    public bool WasGrounded => wasGrounded;

    public bool IsGrounded => _cc.isGrounded;
    
    public Vector2 CurrentDir => _currentDir;

    public float VerticalSpeed
    {
        get
        {
            // Returns 0 on the ground, because the stored speed keeps its last negative value
            // there.
            if(!_cc.isGrounded) return _verticalSpeed;

            return 0;
        }
    }

    [Inject]
    private void Construct(InputController inputController, CamController camController, [Inject(Id = "Camera")] Transform cam){
        _controller = inputController;
        _camController = camController;
        _cam = cam;

        _cc = GetComponent<CharacterController>();
        _camRotater = GetComponent<CamRotater>();
        _character = GetComponent<Character>();
        _height = _cc.height;
        _center = _cc.center.y;
        _camOffset = _cam.localPosition.y;
    }

    
    public void LoadData(PlayerConfig config){
        _config = config;
    }
    public void SetVerticalSpeed(float newY){
        _verticalSpeed = newY;
    }

    public void AddJump(){
        _jumpCounts++;
    }
    public void SubtractJump(){
        _jumpCounts--;
    }
    public void DoDash(float force){
        // This writes the eased direction directly, so Update brings it back toward input at the
        // acceleration rate. With force 20 and speed 5 the first frame moves at 100 units/s, and
        // at acceleration 10 it takes about 1.9 s to fall back to a target of 1.
        _currentDir = Vector2.up * force;
    }


    public void Initialize(){
        _controller.OnMove += Walk;
        _controller.OnRun += Run;
        _controller.OnSit += Sit;
        _controller.OnJump += Jump;
    }

    public void Dispose(){
        _controller.OnMove -= Walk;
        _controller.OnRun -= Run;
        _controller.OnSit -= Sit;
        _controller.OnJump -= Jump;
    }

    public void Punch(Vector3 dir){
        _punchDir = dir;
        _camRotater.Punch();
    }

    private void Update() {
        // Returning here also freezes gravity and the punch decay.
        if(!canMove) return;


        // Crouching wins over running. For example, a run speed of 7 with a multiplier of 1.5
        // gives 10.5.
        float speed = (_isSit ? _config.sitSpeed : _isRunning ? _config.runSpeed : _config.speed) * _character.SpeedMultiplier;
        
        // Uses last frame's grounded state: on the first frame off a ledge, the downward speed kept
        // since landing is cleared so the fall starts from rest.
        if(wasGrounded && !_cc.isGrounded && _verticalSpeed < 0)
            _verticalSpeed = 0;
        // Gravity only builds while airborne. With -9.8, a fall from rest reaches -4.9 after 0.5
        // s.
        if(!_cc.isGrounded)
            _verticalSpeed += _config.gravity * Time.deltaTime;
        
        wasGrounded = _cc.isGrounded;
        
        // wasGrounded was just set from isGrounded, so this reduces to grounded and falling. A
        // jump's positive speed on the take-off frame therefore does not refund the jump.
        if(wasGrounded && _cc.isGrounded && _verticalSpeed < 0){
            _currentJump = 0;
        }

        Vector2 dir = _camController.GetCameraDirection();
        _currentDir = Vector2.MoveTowards(_currentDir, _targetDir, _config.acceleration * Time.deltaTime);
        // The punch fades linearly: a length of 10 with breakPunch 10 is gone after 1 s.
        _punchDir = Vector3.MoveTowards(_punchDir, Vector3.zero, _config.breakPunch * Time.deltaTime);

        Quaternion rot;
        // FromToRotation has no single answer for opposite vectors, so straight backward is given
        // an explicit 180 degree yaw.
        if(Mathf.Abs(dir.x)<0.01f && dir.y < 0) rot = Quaternion.Euler(0, 180, 0);
        else rot = Quaternion.FromToRotation(Vector3.forward, new Vector3(dir.x, 0, dir.y));


        Vector3 walkDir = new Vector3(_currentDir.x, 0, _currentDir.y) * speed;
        Vector3 walkRotatedDir = rot * walkDir;
        
        // Only the horizontal part follows the slope. The vertical speed and punch are added in
        // world space.
        Vector3 currentDir = ComputeDirFromNormal(walkRotatedDir) + (Vector3.up * _verticalSpeed) + _punchDir;

        Debug.DrawRay(_cc.transform.position, currentDir);
        Move(currentDir);
    }
    
    private Vector3 ComputeDirFromNormal(Vector3 dir){
        // The ray reaches _height below the controller and ignores triggers. Tilting the move by
        // up-to-normal keeps it along the surface.
        if(Physics.Raycast(new Ray(_cc.transform.position, -_cc.transform.up * _height), out RaycastHit hit, _height, Physics.AllLayers, QueryTriggerInteraction.Ignore)){
                return Quaternion.FromToRotation(Vector3.up,hit.normal) * dir;
        }

        return dir;
    }

    private void Move(Vector3 dir){
        // Every term added in Update is a per-second velocity, and it becomes a per-frame step
        // here.
        _cc.Move(dir * Time.deltaTime);
    }

    private void Walk(Vector2 direction){
        _targetDir = direction;
    }

    private void Run(bool isPressed){
        _isRunning = isPressed;
    }

    private void Jump(bool isJump){
        // Only the press is acted on. A release or an exhausted count leaves vertical speed
        // unchanged.
        if(isJump && _currentJump < _jumpCounts){
            _currentJump++;
            _verticalSpeed = _config.jumpVelocity;
        }
    }

    private void Sit(bool isSit){
        // A new request cancels an unfinished transition. The new one resizes from the current
        // size.
        if(_coroutine != null)
            StopCoroutine(_coroutine);
        _coroutine = StartCoroutine(SitAnim(isSit));
    }

    private IEnumerator SitAnim(bool isSit){

        float targetHeight = isSit ? _config.sitHeight : _height;

        Vector3 targetCenterY = new Vector3(0, isSit ? _config.sitCenter : _center, 0);

        // Rates are derived from the remaining distance, so each transition takes sitLenght
        // seconds. Going from height 2 to 1 with sitLenght 0.2 changes height at 5 units/s.
        float heightDelta = Mathf.Abs(targetHeight - _cc.height);
        float centerDelta = Mathf.Abs(targetCenterY.y - _cc.center.y);


        yield return new WaitUntil(() =>{
            // Crouching proceeds at once. Standing waits for CheckColliders, so a blocked player
            // stays crouched.
            return isSit || CheckColliders();
        });

        // This is set after the wait, so movement keeps the sit speed while standing is blocked.
        _isSit = isSit;

        while(!Mathf.Approximately(_cc.height, targetHeight) || !Mathf.Approximately(_cc.center.y, targetCenterY.y)){
            _cc.height = Mathf.MoveTowards(_cc.height, targetHeight, Time.deltaTime * heightDelta / _config.sitLenght);
            _cc.center = Vector3.MoveTowards(_cc.center, targetCenterY, Time.deltaTime * centerDelta / _config.sitLenght);
            
            // The camera follows the capsule center. With an offset of 0.6 and a center of -0.5,
            // its local y is 0.1.
            _cam.localPosition = new Vector3(0, _camOffset + _cc.center.y, 0);

            yield return null;
        }
    }

    private bool CheckColliders(){
        Vector3 bottom = transform.position;

        // The capsule spans 0.5 below to 0.5 above the transform position with radius 0.4,
        // covering all layers and ignoring triggers.
        var hits = Physics.OverlapCapsule(bottom + Vector3.down*.5f, bottom + Vector3.up*.5f, .4f, Physics.AllLayers, QueryTriggerInteraction.Ignore);

        // Exactly one overlap is required, so any second solid collider in that space blocks
        // standing.
        return hits.Length == 1;
    }
}
