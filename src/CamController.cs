/*
 * Turns look-input deltas into camera yaw and pitch, kept in _currentY and _currentX and written
 * to the camera's local rotation. Yaw wraps into 0..360 and pitch is clamped to the config's
 * minX..maxX. LoadData must run before any look event or SetCurrentX, because both read _config.
 * Initialize subscribes RotateCam to OnLook and Dispose removes it.
 */
using UnityEngine;
using Zenject;

public class CamController : System.IDisposable
{
    private InputController _controller;
    private CamConfig _config;

    private float _currentY;
    private float _currentX;
    public bool IsActive;
    private Transform _cam;

    public Transform Cam => _cam;
    
    [Inject]
    public CamController(InputController input, [Inject(Id = "Camera")] Transform cam){
        _controller = input;
        _cam = cam;
        IsActive = true;   
    }

    public void LoadData(CamConfig config){
        _config = config;
    }

    public void Initialize(){
        _controller.OnLook += RotateCam;
    }
    public void Dispose(){
        _controller.OnLook -= RotateCam;
    }
    /// <summary>
    /// Setting yaw keeps the stored pitch, so a later RotateCam continues from this heading instead
    /// of snapping back.
    /// </summary>
    public void SetCurrentY(float value){
        _currentY = Mathf.Repeat(value, 360);
        _cam.transform.localRotation = Quaternion.Euler(_currentX, _currentY, 0);
    }
    public void SetCurrentX(float value){
        _currentX = Mathf.Clamp(value, _config.minX, _config.maxX);
        _cam.transform.localRotation = Quaternion.Euler(_currentX, _currentY, 0);
    }
    private void RotateCam(Vector2 delta){
        if(IsActive){
            
            // With sensivity 0.1, a delta of (100, 50) becomes (10, 5): yaw grows by 10 degrees
            // and pitch drops by 5, which tilts the view upward. Yaw 355 plus 10 wraps to 5.
            delta = delta * _config.sensivity;

            _currentY = Mathf.Repeat(_currentY + delta.x, 360);
            _currentX = Mathf.Clamp(_currentX - delta.y, _config.minX, _config.maxX);

            _cam.transform.localRotation = Quaternion.Euler(_currentX, _currentY, 0);

        }
    }
    public Vector2 GetCameraDirection()
    {
        // The result is not normalized, so it shrinks as pitch grows. At pitch 80 its length is
        // about 0.17.
        Vector3 forward = _cam.transform.forward;
        return new Vector2(forward.x, forward.z);
    }
    public Vector3 GetCameraForward()
    {
        return _cam.transform.forward;
    }

}
