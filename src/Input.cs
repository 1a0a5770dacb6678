/*
 * Builds the game's two input action maps in code. Game turns W, A, S and D into a movement vector
 * and mouse delta into look, and gives each other key or button an action of its own.
 * UpgradeSystem reads mouse delta and the left button for the upgrade cursor. The maps start
 * disabled and are switched on and off separately through each wrapper's Enable and Disable;
 * Dispose disables both. Both maps bind the left button, so with both enabled one click reaches
 * LMB and UseCursour.
 */
using System;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as Unity generates them from the input actions asset: the Game map
/// for play and the UpgradeSystem map for the upgrade terminal's cursor.
/// </summary>
public class Input : IDisposable
{
    public GameActions Game { get; }
    public UpgradeSystemActions UpgradeSystem { get; }

    /// <summary>
    /// Each Input builds its own fresh pair of maps, so two instances never share actions.
    /// </summary>
    public Input()
    {
        Game = new GameActions(new InputActionMap("Game"));
        UpgradeSystem = new UpgradeSystemActions(new InputActionMap("UpgradeSystem"));
    }

    /// <summary>
    /// Dispose only disables the maps; bindings and event subscribers stay attached.
    /// </summary>
    public void Dispose()
    {
        Game.Disable();
        UpgradeSystem.Disable();
    }

    public class GameActions
    {
        private readonly InputActionMap _map;
        public InputAction Move { get; }
        public InputAction Look { get; }
        public InputAction Sit { get; }
        public InputAction Run { get; }
        public InputAction Jump { get; }
        public InputAction LMB { get; }
        public InputAction Interact { get; }
        public InputAction ZSkill { get; }
        public InputAction XSkill { get; }
        public InputAction CSkill { get; }

        public GameActions(InputActionMap map)
        {
            _map = map;
            Move = map.AddAction("Move", InputActionType.Value);
            // Up, Down, Left and Right are the part names of the 2DVector composite. W and S give
            // +y and -y, D and A give +x and -x, so W held with D reads as a diagonal.
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
            Look = map.AddAction("Look", InputActionType.Value, "<Mouse>/delta");
            Sit = map.AddAction("Sit", InputActionType.Button, "<Keyboard>/leftCtrl");
            Run = map.AddAction("Run", InputActionType.Button, "<Keyboard>/leftShift");
            Jump = map.AddAction("Jump", InputActionType.Button, "<Keyboard>/space");
            LMB = map.AddAction("LMB", InputActionType.Button, "<Mouse>/leftButton");
            Interact = map.AddAction("Interact", InputActionType.Button, "<Keyboard>/e");
            ZSkill = map.AddAction("ZSkill", InputActionType.Button, "<Keyboard>/z");
            XSkill = map.AddAction("XSkill", InputActionType.Button, "<Keyboard>/x");
            CSkill = map.AddAction("CSkill", InputActionType.Button, "<Keyboard>/c");
        }

        public void Enable() => _map.Enable();
        public void Disable() => _map.Disable();
    }

    public class UpgradeSystemActions
    {
        private readonly InputActionMap _map;
        public InputAction MouseDelta { get; }
        public InputAction UseCursour { get; }

        public UpgradeSystemActions(InputActionMap map)
        {
            _map = map;
            MouseDelta = map.AddAction("MouseDelta", InputActionType.Value, "<Mouse>/delta");
            UseCursour = map.AddAction("UseCursour", InputActionType.Button, "<Mouse>/leftButton");
        }

        public void Enable() => _map.Enable();
        public void Disable() => _map.Disable();
    }
}
