/// <summary>
/// Base for states driven by a StateMachine: subclasses override the enter, exit, update and event
/// hooks and ask the machine for moves, so Init must set the machine before any transition helper
/// runs.
/// </summary>
public abstract class State
{
    protected StateMachine stateMachine;

    protected State()
    {
    }

    public virtual void OnStateEnter()
    {
    }

    public virtual void OnStateExit()
    {
    }

    public virtual void Update(float deltaTime)
    {
    }

    public virtual void OnStateEvent(string eventName)
    {
    }

    protected void TransitionTo<T>() where T : State
    {
        // Targets are keyed by full type name, with namespace, while GetName returns only the
        // short name.
        stateMachine.Transition(this, typeof(T).FullName);
    }

    protected void TransitionBack()
    {
        stateMachine.TransitionBack(this);
    }

    protected void AddBackState<T>() where T : State
    {
        stateMachine.AddBackState(typeof(T).FullName);
    }

    public void Init(StateMachine stateMachine)
    {
        this.stateMachine = stateMachine;
    }

    public string GetName()
    {
        return GetType().Name;
    }
}
