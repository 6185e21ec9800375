/*
 * Runs a stack of IState objects in which only the top state is active. Pushing or popping sets a
 * shared enter flag, and the next Update or FixedUpdate calls OnEnter on the new top before its
 * OnUpdate or OnFixedUpdate. Popping a state calls its OnExit, and the state beneath it is then
 * entered again. The private wait state puts a timed pause on top of the stack; it pops itself
 * when its Timer runs out and can run a callback as it exits.
 */
using System;
using System.Collections.Generic;

public class StateMachine
{
    /// <summary>
    /// Starts true so that the first state pushed is entered. Each push and each pop sets it again,
    /// so a state that is resumed after a pop also gets OnEnter.
    /// </summary>
    private bool enter = true;

    protected Stack<IState> states = new Stack<IState>();

    public StateMachine() { }

    public void addState(IState state)
    {
        // A null state is ignored and does not set the enter flag.
        if (state == null)
        {
            return;
        }

        enter = true;
        states.Push(state);
    }

    public IState removeState()
    {
        // Stack<T>.Pop throws on an empty stack, so the caller must make sure a state is present.
        IState temp = states.Pop();
        temp.OnExit();

        enter = true;

        return temp;
    }

    public IState transitionTo(IState state)
    {
        // The old state leaves through OnExit before the new one is pushed; a null argument makes
        // this a plain pop that returns the old state.
        IState temp = removeState();

        if (state != null)
        {
            addState(state);
        }

        return temp;
    }

    public void clear()
    {
        // The count is read once, so the loop pops exactly the states present at the start,
        // calling OnExit from the top down.
        for (int i = states.Count, j = 0; j < i; ++j)
        {
            removeState();
        }
    }

    public void wait(float time)
    {
        // The pause goes on top of the current state, which gets no updates until the pause pops
        // and it is entered again.
        addState(new State_Wait(this, time));
    }

    public void wait(float time, DelayedEffect delayedEffect)
    {
        addState(new State_Wait(this, time, delayedEffect));
    }

    public void Update()
    {
        if (IsEmpty)
        {
            return;
        }

        // OnEnter fires once per push or pop, from whichever of Update or FixedUpdate runs first;
        // the flag is cleared first, so an OnEnter that pushes or pops has the new top entered too.
        while (enter && !IsEmpty)
        {
            enter = false;
            ActiveState.OnEnter();
        }

        if (!IsEmpty) ActiveState.OnUpdate();
    }

    public void FixedUpdate()
    {
        if (IsEmpty)
        {
            return;
        }

        while (enter && !IsEmpty)
        {
            enter = false;
            ActiveState.OnEnter();
        }

        if (!IsEmpty) ActiveState.OnFixedUpdate();
    }

    public IState ActiveState
    {
        get
        {
            if (states.Count > 0)
            {
                return states.Peek();
            }

            return null;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return states == null || states.Count < 1;
        }
    }

    public Type ActiveStateType
    {
        get
        {
            // Unlike ActiveState, Stack<T>.Peek throws when the stack is empty instead of
            // returning null.
            return states.Peek().GetType();
        }
    }

    private class State_Wait : IState
    {
        private StateMachine SM;
        private Timer waitTime;
        private DelayedEffect delayedEffect;

        public State_Wait(StateMachine sm, float time)
        {
            this.SM = sm;
            this.waitTime = new Timer(time);
        }

        public State_Wait(StateMachine sm, float time, DelayedEffect effect)
        {
            this.SM = sm;
            this.waitTime = new Timer(time);
            this.delayedEffect = effect;
        }

        public void OnEnter()
        {
            waitTime.startTimer();
        }

        public void OnUpdate()
        {
            // The check runs only in OnUpdate, so a pause ends on an Update tick and never on a
            // FixedUpdate tick.
            if (!waitTime.isActive())
            {
                // Only the active top state is updated, so this pops the wait state itself, which
                // runs OnExit and then the delayed effect.
                SM.removeState();
            }
        }

        public void OnExit()
        {
            if (this.delayedEffect != null)
            {
                this.delayedEffect();
            }
        }

        public void OnFixedUpdate() { }
    }

    public delegate void DelayedEffect();
}
