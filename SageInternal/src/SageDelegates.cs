using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// Factory callbacks: each builds a runtime or editor object of its registered type.
	/// </summary>
	public delegate ISageGraph CreateGraphDelegate(SageGraphConfig graphConfig);
	public delegate ISageNode CreateNodeDelegate(SageNodeConfig nodeConfig);
	public delegate ISageNodeSlot CreateNodeSlotDelegate(SageNodeSlotConfig nodeSlotConfig);
	public delegate ISageEditorGraph CreateEditorGraphDelegate(ISageGraph graph);
	public delegate ISageEditorNode CreateEditorNodeDelegate(ISageNode node);
	public delegate ISageEditorNodeSlot CreateEditorNodeSlotDelegate(ISageNodeSlot nodeSlot);

	/// <summary>
	/// State callbacks: a state was entered, is running (each update), or was left.
	/// </summary>
	public delegate void SageStateEnteredDelegate();
	public delegate void SageStateUpdatedDelegate(float deltaTime);
	public delegate void SageStateExitedDelegate();

	/// <summary>
	/// Receives the movement and rotation summed over one library update; returns true when it has
	/// moved the target itself.
	/// </summary>
	public delegate bool SageApplyMovementDelegate(Vector3 movement, Vector3 rotation, GameObject target);
}
