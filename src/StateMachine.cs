/*
 * Event-driven state machine whose states are registered by name. QueueEvent only buffers an event
 * name. Update drains the whole queue in order, handing each event to the current state, which may
 * call Transition, and then ticks the current state. Args is a shared bag through which callers
 * and states pass values, and PopArg reads and removes one. The constructor registers and enters
 * the initial state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
    /// <summary>
    /// Values stay here until something removes them, for example PopArg.
    /// </summary>
    public Dictionary<string, object> Args { get; private set; }
    private State currentState;
    private string backState;
    private Dictionary<string, State> states = new Dictionary<string, State>();
    private Queue<string> eventQueue = new Queue<string>();

    public StateMachine(State initialState)
    {
        Args = new Dictionary<string, object>();
        currentState = initialState;
        AddState(initialState);
        Log.SM("Entering initial state: " + initialState.GetName(), LogType.Normal);
        initialState.OnStateEnter();    
    }

    public void AddState(State state)
    {
        // Init runs before registration, handing the state this machine.
        state.Init(this);
        // State names must be unique, since Dictionary.Add throws on a second state with the same
        // name.
        states.Add(state.GetName(), state);		
	}

    public void AddBackState(string stateName)
    {
        // Only one back target is held; a later call replaces it.
        backState = stateName;
    }

    public void Transition(State source, string destinationName)
    {
        if (!states.ContainsKey(destinationName))
        {
            Log.SM("Tried to transition to state " + destinationName + " but it doesn't exist.", LogType.Error);
        }

        State destination = states[destinationName];

        Log.SM("Exitting state: " + source.GetName(), LogType.Normal);
        // The source exits before currentState changes, and only then is the destination entered.
        source.OnStateExit();

        currentState = destination;

        Log.SM("Entering state: " + destinationName, LogType.Normal);
        destination.OnStateEnter();
    }

    public void TransitionBack(State source)
    {
        if (backState.Length == 0)
        {
            Log.SM("Tried to transition back, but there is no back state.", LogType.Error);
        }

        Transition(source, backState);
        // The back state is cleared after use, so a second TransitionBack needs a new AddBackState
        // first.
        backState = string.Empty;
    }

    public void Update(float deltaTime)
    {
        while (eventQueue.Count > 0)
        {
            Log.SM("Processing event: " + eventQueue.Peek(), LogType.Normal);
            // currentState is read on every pass, so after an event causes a transition, the
            // remaining events in the same drain go to the new state.
            currentState.OnStateEvent(eventQueue.Dequeue());
        }

        currentState.Update(deltaTime);
    }

    public void QueueEvent(string eventName)
    {
        Log.SM("Queued event: " + eventName, LogType.Normal);
        eventQueue.Enqueue(eventName);
    }

    public object PopArg(string name)
    {
        if (Args.ContainsKey(name))
        {
            object retVal = Args[name];
            Args.Remove(name);
            return retVal;
        }
        // A missing key returns null, the same as a key stored with a null value.
        return null;
    }
}
