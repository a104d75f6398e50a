// Stand-in for the id.net SDK's State (the id.net service is not here): a state of a ClassFiniteStateMachine.
using System;

/// <summary>
/// A state with Enter, Update and Exit; subclasses override them, or pass actions to run instead
/// (null for none).
/// </summary>
public abstract class State {
	private readonly Action onEnter;
	private readonly Action onUpdate;
	private readonly Action onExit;

	protected State(Action onEnter, Action onUpdate, Action onExit) {
		this.onEnter = onEnter;
		this.onUpdate = onUpdate;
		this.onExit = onExit;
	}

	protected virtual void Enter() {
		if (onEnter != null) onEnter();
	}

	protected virtual void Update() {
		if (onUpdate != null) onUpdate();
	}

	protected virtual void Exit() {
		if (onExit != null) onExit();
	}

	internal void RunEnter() { Enter(); }
	internal void RunUpdate() { Update(); }
	internal void RunExit() { Exit(); }
}
