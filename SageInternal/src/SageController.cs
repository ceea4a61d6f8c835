using UnityEngine;
using SageInternal;

/// <summary>
/// Runs a library asset on its game object: the library is built on Awake, before any Start, with
/// the object's Animation as its anim target and the object as its movement target, and is
/// updated every frame. State machines and their states are named as in the library.
/// </summary>
public class SageController : MonoBehaviour
{
	public SageLibraryAsset libraryAsset;

	private ISageLibrary m_oLibrary;

	public ISageLibrary Library
	{
		get { return m_oLibrary; }
	}

	private void Awake()
	{
		if (libraryAsset != null)
			m_oLibrary = SageFactory.CreateLibrary(libraryAsset.Config, GetComponent<Animation>(), gameObject);
	}

	/// <summary>
	/// Back to no library asset.
	/// </summary>
	public virtual void Reset()
	{
		libraryAsset = null;
	}

	public virtual void Update()
	{
		if (m_oLibrary != null)
			m_oLibrary.Update(Time.deltaTime);
	}

	public float GetFloat(string variableName)
	{
		ISageFloatVariable variable = FindFloat(variableName);
		return variable != null ? variable.Value : 0.0f;
	}

	public void SetFloat(string variableName, float value)
	{
		ISageFloatVariable variable = FindFloat(variableName);
		if (variable != null)
			variable.Value = value;
	}

	private ISageFloatVariable FindFloat(string variableName)
	{
		return m_oLibrary != null ? m_oLibrary.FindVariable(variableName) as ISageFloatVariable : null;
	}

	private SageStateGraph FindStateMachine(string stateMachine)
	{
		return m_oLibrary != null ? m_oLibrary.FindStateGraph(stateMachine) as SageStateGraph : null;
	}

	/// <summary>
	/// The graph that a state plays: a blend graph, or the state machine a state machine state runs.
	/// </summary>
	private ISageGraph FindStateGraph(string stateMachine, string state)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		SageBaseStateNode node = graph != null ? graph.FindState(state) : null;
		if (node == null)
			return null;
		if (node.StateSlot is SageBlendGraphStateNodeSlot)
			return ((SageBlendGraphStateNodeSlot)node.StateSlot).BlendGraph;
		if (node.StateSlot is SageStateMachineStateNodeSlot)
			return ((SageStateMachineStateNodeSlot)node.StateSlot).StateGraph;
		return null;
	}

	public bool IsStateMachineActive(string stateMachine)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		return graph != null && graph.IsActive();
	}

	public string GetStateMachineCurrentState(string stateMachine)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		return graph != null ? graph.CurrentState : null;
	}

	public void StartStateMachine(string stateMachine, float transitionTime)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		if (graph != null)
			graph.Start(transitionTime);
	}

	public void StopStateMachine(string stateMachine, float transitionTime)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		if (graph != null)
			graph.Stop(transitionTime);
	}

	public void TransistionToState(string stateMachine, string state)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		if (graph != null)
			graph.TransitionToState(state);
	}

	public void ForceState(string stateMachine, string state, float transitionTime)
	{
		SageStateGraph graph = FindStateMachine(stateMachine);
		if (graph != null)
			graph.ForceState(state, transitionTime);
	}

	public void SetStateEnteredDelegate(string stateMachine, string state, SageStateEnteredDelegate callback)
	{
		ISageGraph graph = FindStateGraph(stateMachine, state);
		if (graph != null)
			graph.GraphStarted = callback;
	}

	public void SetStateUpdatedDelegate(string stateMachine, string state, SageStateUpdatedDelegate callback)
	{
		ISageGraph graph = FindStateGraph(stateMachine, state);
		if (graph != null)
			graph.GraphUpdated = callback;
	}

	public void SetStateExitedDelegate(string stateMachine, string state, SageStateExitedDelegate callback)
	{
		ISageGraph graph = FindStateGraph(stateMachine, state);
		if (graph != null)
			graph.GraphStopped = callback;
	}

	public void SetApplyMovementDelegate(SageApplyMovementDelegate callback)
	{
		if (m_oLibrary != null)
			m_oLibrary.ApplyMovementDelegate = callback;
	}
}
