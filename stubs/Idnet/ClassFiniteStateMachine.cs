// Stand-in for the id.net SDK's ClassFiniteStateMachine (the id.net service is not here): one active state out of those added, by class.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClassFiniteStateMachine<T> where T : State {
	private readonly Dictionary<Type, T> states = new Dictionary<Type, T>();
	private T activeState;
	private int changing;

	/// <summary>
	/// Called with the state left, after its Exit.
	/// </summary>
	internal event Action<T> Exited;

	public T ActiveState { get { return activeState; } }

	/// <summary>
	/// True while SetState runs the old state's Exit and the new state's Enter.
	/// </summary>
	internal bool Changing { get { return changing > 0; } }

	public void AddState(T state) {
		states[state.GetType()] = state;
	}

	/// <summary>
	/// Exit of the active state, then Enter of the state of class TS; nothing when TS is already
	/// active or was never added.
	/// </summary>
	public void SetState<TS>() where TS : T {
		T next;
		if (!states.TryGetValue(typeof(TS), out next)) {
			Debug.LogError("ClassFiniteStateMachine: no state " + typeof(TS).Name + " was added.");
			return;
		}
		if (next == activeState) return;
		T previous = activeState;
		changing++;
		try {
			if (previous != null) previous.RunExit();
			activeState = next;
			next.RunEnter();
		} finally {
			changing--;
		}
		if (previous != null && Exited != null) Exited(previous);
	}

	public void UpdateActiveState() {
		if (activeState != null) activeState.RunUpdate();
	}
}
