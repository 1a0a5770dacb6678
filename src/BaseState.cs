/*
 * Base for FSM states; the owning FSM calls Enter, Update and Exit, which all do nothing by
 * default.
 */
using UnityEngine;

public abstract class BaseState
{
    public FSM fsm;

    public virtual void Enter() { }
    public virtual void Exit() {}
    public virtual void Update() { }
}
