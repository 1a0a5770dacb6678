/*
 * Maps action names to multicast delegates. Subscribe adds a handler and creates the entry on
 * first use, Unsubscribe removes one, and RaiseAction invokes every handler for that name. An
 * unknown name on unsubscribe or raise only logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterEventBus
{
    public Dictionary<string, Action> actions = new Dictionary<string, Action>();

    public void Subscribe(string actionName, Action action)
    {
        if(actions.ContainsKey(actionName))
            actions[actionName] += action;
        else
            actions[actionName] = action;
    }

    public void Unsubscribe(string actionName, Action action)
    {
        if(actions.ContainsKey(actionName))
            actions[actionName] -= action;
        else
            Debug.LogError("Try unsubscribe from missing action " + actionName);
    }

    public void RaiseAction(string action)
    {
        if(actions.ContainsKey(action))
            actions[action]?.Invoke();
        else
            Debug.LogError("Try raise missing action " + action);
    }
}
