/*
 * Wraps the generated Input actions and republishes them as C# events: vectors for move, look and
 * cursor delta, and booleans for buttons. Initialize subscribes the handlers, and Dispose removes
 * them and disposes the actions. The Game and UpgradeSystem action maps are enabled separately by
 * their Start and Stop methods, which also lock or free the cursor, and an action only raises its
 * events while its map is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class InputController: IDisposable
{
    /// <summary>
    /// Each controller owns its own set of actions, built when the controller is constructed.
    /// </summary>
    Input input = new Input();
    public event Action<Vector2> OnMove;
    public event Action<Vector2> OnLook;
    public event Action<Vector2> OnMoveCursor;

    public event Action<bool> OnJump;
    public event Action<bool> OnSit;
    public event Action<bool> OnRun;
    public event Action<bool> OnLMB;
    public event Action<bool> OnE;

    public event Action<bool> OnPerformGameControl;

    public event Action<bool> OnUseCursor;
    public event Action<bool> OnZ;
    public event Action<bool> OnX;
    public event Action<bool> OnC;

    public void Initialize()
    {
        // Move and Look listen to canceled as well as performed, so letting go sends a zero vector
        // instead of leaving the last value in place.
        input.Game.Move.performed += OnMoveAction;
        input.Game.Move.canceled += OnMoveAction;
        
        input.Game.Look.performed += OnLookAction;
        input.Game.Look.canceled += OnLookAction;

        // Cursor delta also listens to canceled, but it forwards the value read from the action
        // with no zero put in its place.
        input.UpgradeSystem.MouseDelta.performed += OnMoveCursorAction;
        input.UpgradeSystem.MouseDelta.canceled += OnMoveCursorAction;

        // Buttons listen to started and canceled, so listeners get one event on press and one on
        // release.
        input.Game.Sit.started += OnSitAction;
        input.Game.Sit.canceled += OnSitAction;

        input.Game.Run.started += OnRunAction;
        input.Game.Run.canceled += OnRunAction;

        input.Game.Jump.started += OnJumpAction;
        input.Game.Jump.canceled += OnJumpAction;

        input.Game.LMB.started += OnLMBAction;
        input.Game.LMB.canceled += OnLMBAction;

        input.Game.Interact.started += OnEAction;
        input.Game.Interact.canceled += OnEAction;

        input.Game.ZSkill.started += OnZAction;
        input.Game.ZSkill.canceled += OnZAction;

        input.Game.XSkill.started += OnXAction;
        input.Game.XSkill.canceled += OnXAction;

        input.Game.CSkill.started += OnCAction;
        input.Game.CSkill.canceled += OnCAction;

        input.UpgradeSystem.UseCursour.started += OnUseCursorAction;
        input.UpgradeSystem.UseCursour.canceled += OnUseCursorAction;
    }

    public void Dispose()
    {
        input.Game.Move.performed -= OnMoveAction;
        input.Game.Move.canceled -= OnMoveAction;

        input.Game.Look.performed -= OnLookAction;
        input.Game.Look.canceled -= OnLookAction;

        input.UpgradeSystem.MouseDelta.performed -= OnMoveCursorAction;
        input.UpgradeSystem.MouseDelta.canceled -= OnMoveCursorAction;

        input.Game.Sit.started -= OnSitAction;
        input.Game.Sit.canceled -= OnSitAction;

        input.Game.Run.started -= OnRunAction;
        input.Game.Run.canceled -= OnRunAction;

        input.Game.Jump.started -= OnJumpAction;
        input.Game.Jump.canceled -= OnJumpAction;

        input.Game.LMB.started -= OnLMBAction;
        input.Game.LMB.canceled -= OnLMBAction;

        input.Game.Interact.started -= OnEAction;
        input.Game.Interact.canceled -= OnEAction;

        input.Game.ZSkill.started -= OnZAction;
        input.Game.ZSkill.canceled -= OnZAction;

        input.Game.XSkill.started -= OnXAction;
        input.Game.XSkill.canceled -= OnXAction;

        input.Game.CSkill.started -= OnCAction;
        input.Game.CSkill.canceled -= OnCAction;

        input.UpgradeSystem.UseCursour.started -= OnUseCursorAction;
        input.UpgradeSystem.UseCursour.canceled -= OnUseCursorAction;

        // Handlers are removed before the action asset is disposed.
        input.Dispose();
    }

    /// <summary>
    /// Locks and hides the cursor for gameplay; StopGameControl reverses this.
    /// </summary>
    public void StartGameControl()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        input.Game.Enable();
        OnPerformGameControl?.Invoke(true);
    }

    public void StopGameControl()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        // Listeners to OnPerformGameControl get false here and true from StartGameControl.
        input.Game.Disable();
        OnPerformGameControl?.Invoke(false);
    }
    public void StartUpgradeSystemControl()
    {
        // The upgrade map also locks the cursor and reads raw mouse delta through OnMoveCursor.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        input.UpgradeSystem.Enable();
    }

    /// <summary>
    /// Unlike the Game map methods, the UpgradeSystem methods raise no event.
    /// </summary>
    public void StopUpgradeSystemControl()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        input.UpgradeSystem.Disable();
    }

    public void OnMoveAction(InputAction.CallbackContext context)
    {
        // A canceled phase sends Vector2.zero; any other phase sends the current stick or key
        // vector.
        OnMove?.Invoke(context.phase == InputActionPhase.Canceled ? Vector2.zero : context.ReadValue<Vector2>());
    }
    public void OnLookAction(InputAction.CallbackContext context)
    {
        OnLook?.Invoke(context.phase == InputActionPhase.Canceled ? Vector2.zero : context.ReadValue<Vector2>());
    }
    public void OnSitAction(InputAction.CallbackContext context)
    {
        // True on press and false on release.
        OnSit?.Invoke(context.phase == InputActionPhase.Started);
    }
    public void OnJumpAction(InputAction.CallbackContext context)
    {
        OnJump?.Invoke(context.phase == InputActionPhase.Started);
    }
    public void OnRunAction(InputAction.CallbackContext context)
    {
        OnRun?.Invoke(context.phase == InputActionPhase.Started);
    }
    public void OnLMBAction(InputAction.CallbackContext context)
    {
        OnLMB?.Invoke(context.phase == InputActionPhase.Started);
    }
    public void OnEAction(InputAction.CallbackContext context)
    {
        OnE?.Invoke(context.phase == InputActionPhase.Started);
    }

    private void OnMoveCursorAction(InputAction.CallbackContext context)
    {
        OnMoveCursor?.Invoke(context.ReadValue<Vector2>());
    }

    private void OnUseCursorAction(InputAction.CallbackContext context)
    {
        // Inverted compared with OnSit and the other earlier buttons: listeners get false on press
        // and true on release.
        OnUseCursor?.Invoke(!(context.phase == InputActionPhase.Started));
    }

    private void OnZAction(InputAction.CallbackContext context)
    {
        // The Z, X and C skill events use the same inverted mapping as OnUseCursor.
        OnZ?.Invoke(!(context.phase == InputActionPhase.Started));
    }
    private void OnXAction(InputAction.CallbackContext context)
    {
        OnX?.Invoke(!(context.phase == InputActionPhase.Started));
    }
    private void OnCAction(InputAction.CallbackContext context)
    {
        OnC?.Invoke(!(context.phase == InputActionPhase.Started));
    }
}
