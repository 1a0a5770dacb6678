/*
 * Terminal that opens the upgrade screen after a held interaction: hovering shows a fill zone,
 * holding fills it, and releasing when it is full hands input to the UpgradeSystem and flies the
 * camera to the monitor. Each handler does nothing once the choice has ended or this location's
 * upgrade is used, and LoadData must set the location before any handler runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePCInteract : MonoBehaviour, CamInteractions.IInteract
{
    [SerializeField]
    private float timeToUse; 

    [SerializeField]
    private Image uiInteractZone;

    [SerializeField]
    private UpgradeSystem upSys;
    [SerializeField]
    private Transform camTarget;
    [SerializeField]
    private Transform monitor;
    [SerializeField]
    private float duration;
    private UpgradeLocation _upLoc;


    private float _currentTime;
    private bool _isUsed;

    public void LoadData(UpgradeLocation upLoc)
    {
        _upLoc = upLoc;
    }

    private void OnEnable()
    {
        upSys.OnUsed += Used;
    }
    private void OnDisable()
    {
        upSys.OnUsed -= Used;
    }

    public void OnPointerEnter()
    {
        if (upSys.IsChooseEnded || _upLoc.UpgradeUsed) return;

        uiInteractZone.gameObject.SetActive(true);
    }

    public void OnPointerExit()
    {
        uiInteractZone.gameObject.SetActive(false);
    }

    public void OnInteract()
    {
        if (upSys.IsChooseEnded || _upLoc.UpgradeUsed) return;

        _currentTime = 0f;
        uiInteractZone.fillAmount = 0f;
    }

    public bool UpdateInteractProgress(float t)
    {
        // Returns true both when the fill reaches 1 and when the terminal is unavailable.
        if ( upSys.IsChooseEnded || _upLoc.UpgradeUsed)
            return true;

        // Each call adds t / timeToUse; with timeToUse 2 and t 0.5, four calls reach 1.
        _currentTime += t / timeToUse;
        uiInteractZone.fillAmount = _currentTime;
        _isUsed = _currentTime >= 1;
        return _isUsed;
    }

    public void OnStopInteract()
    {
        if (upSys.IsChooseEnded || _upLoc.UpgradeUsed)
            return;

        if (_isUsed)
        {
            var ic = ServiceLocator.Instance.GetService<InputController>();
            ic.StopGameControl();
            ic.StartUpgradeSystemControl();

            var pc = ServiceLocator.Instance.GetService<Player>();
            var camTransform = Camera.main.transform;
            var pos = camTransform.position;
            var rot = camTransform.rotation;

            var dir = monitor.position - pc.PlayerCtrl.transform.position;
            dir.y = 0;
            // Yaw toward the monitor on the flat plane: a monitor straight along +x gives 90
            // degrees.
            pc.PlayerCtrl.CamController.SetCurrentY(Vector3.SignedAngle(Vector3.forward, dir, Vector3.up));
            pc.PlayerCtrl.CamController.SetCurrentX(0);
            // The pose saved above is put back so the tween starts from where the camera was.
            camTransform.position = pos;
            camTransform.rotation = rot;

            DOTween.Sequence()
                .Append(camTransform.DOMove(camTarget.position, duration))
                .Join(camTransform.DORotateQuaternion(camTarget.rotation, duration))
                .AppendCallback(() => upSys.StartChoose());
        }
        uiInteractZone.fillAmount = 0f;
    }


    /// <summary>
    /// Raised through UpgradeSystem.OnUsed; marking the location keeps the terminal closed on later
    /// visits.
    /// </summary>
    private void Used() => _upLoc.UpgradeUsed = true;
}
