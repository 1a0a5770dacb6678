/*
 * Holds states keyed by their concrete type plus a tag and runs one state at a time. Switching
 * calls Exit on the old state and then Enter on the new one, and Update forwards to the current
 * state.
 */
using System;
using System.Collections.Generic;

public class FSM
{
    BaseState _currentState;

    Dictionary<(Type, string), BaseState> _states = new Dictionary<(Type, string), BaseState>();

    public void AddState(BaseState state)
    {
        state.fsm = this;
        // Untagged states use the empty tag. Adding the same type and tag twice throws from
        // Dictionary.Add.
        _states.Add((state.GetType(), ""), state);
    }

    public void AddState(BaseState state, string tag)
    {
        state.fsm = this;
        _states.Add((state.GetType(), tag), state);
    }

    public void SetState<T>() where T : BaseState
    {
        _currentState?.Exit();
        // A missing key throws here after the old state's Exit has already run, and _currentState
        // keeps the old state.
        _currentState = _states[(typeof(T), "")];
        _currentState?.Enter();
    }

    public void StopStates()
    {
        _currentState?.Exit();
        _currentState = null;
    }

    public void SetState<T>(string tag) where T : BaseState
    {
        _currentState?.Exit();
        _currentState = _states[(typeof(T), tag)];
        _currentState?.Enter();
    }

    public void Update()
    {
        _currentState?.Update();
    }
}
