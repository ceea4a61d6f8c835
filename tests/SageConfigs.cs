using System;
using SageInternal;
using UnityEngine;

/// <summary>
/// Small library configs for the runtime's tests, as the library editor would save them, and a
/// scene that runs one through a SageController.
/// </summary>
class SageConfigs
{
	public readonly SageLibraryConfig Library = new SageLibraryConfig();

	static string NewGuid(SageConfigDictionary config)
	{
		string guid = Guid.NewGuid().ToString();
		config.Strings.Set("Guid", guid);
		return guid;
	}

	public static SageNodePortConfig Port()
	{
		SageNodePortConfig port = new SageNodePortConfig();
		NewGuid(port.NodePortConfig);
		return port;
	}

	public SageConfigDictionary Variable(string name, float min, float max)
	{
		SageVariableConfig variable = new SageVariableConfig();
		NewGuid(variable.VariableConfig);
		variable.VariableConfig.Strings.Set("Name", name);
		variable.VariableConfig.Floats.Set("Min", min);
		variable.VariableConfig.Floats.Set("Max", max);
		Library.VariableConfigs.Add(variable);
		return variable.VariableConfig;
	}

	public SageGraphConfig BlendGraph(WrapMode wrapMode, params string[] clips)
	{
		SageGraphConfig graph = new SageGraphConfig();
		NewGuid(graph.GraphConfig);
		graph.GraphConfig.Ints.Set("WrapMode", (int)wrapMode);
		foreach (string clip in clips)
			Node(graph, SageNodeType.AnimationClip).NodeSlotConfig.Strings.Set("Name", clip);
		Library.BlendGraphConfigs.Add(graph);
		return graph;
	}

	public SageGraphConfig StateMachine(string name, string initialState)
	{
		SageGraphConfig graph = new SageGraphConfig();
		NewGuid(graph.GraphConfig);
		graph.GraphConfig.Strings.Set("Name", name);
		graph.GraphConfig.Strings.Set("InitialState", initialState);
		graph.GraphConfig.Bools.Set("StartActive", true);
		Library.StateGraphConfigs.Add(graph);
		return graph;
	}

	/// <summary>A node of the type in the graph, its first slot with an input and an output port
	/// that links can name.</summary>
	public static SageNodeSlotConfig Node(SageGraphConfig graph, SageNodeType type, string name = null)
	{
		SageNodeConfig node = new SageNodeConfig();
		NewGuid(node.NodeConfig);
		node.NodeConfig.Ints.Set("NodeType", (int)type);
		if (name != null)
			node.NodeConfig.Strings.Set("Name", name);
		SageNodeSlotConfig slot = new SageNodeSlotConfig();
		slot.NodePortInputs.Add(Port());
		slot.NodePortOutputs.Add(Port());
		node.NodeSlotConfigs.Add(slot);
		graph.NodeConfigs.Add(node);
		return slot;
	}

	/// <summary>A state that plays the blend graph.</summary>
	public static SageNodeSlotConfig State(SageGraphConfig machine, string name, SageGraphConfig blendGraph, SageNodeType type = SageNodeType.BlendGraphState)
	{
		SageNodeSlotConfig slot = Node(machine, type, name);
		slot.NodeSlotConfig.Strings.Set("BlendGraphGuid", blendGraph.GraphConfig.Strings.Get("Guid", ""));
		return slot;
	}

	/// <summary>A condition on the variable: its type compared with the value.</summary>
	public static SageNodeSlotConfig Condition(SageGraphConfig machine, SageConfigDictionary variable,
		SageConditionStateNodeSlot.SageConditionType type, float value)
	{
		SageNodeSlotConfig slot = Node(machine, SageNodeType.ConditionState, "Condition");
		slot.NodeSlotConfig.Strings.Set("VariableGuid", variable.Strings.Get("Guid", ""));
		slot.NodeSlotConfig.Ints.Set("ConditionType", (int)type);
		slot.NodeSlotConfig.Floats.Set("ConditionValue", value);
		return slot;
	}

	/// <summary>Links the slot's output port (or the one at that index) to the other's input.</summary>
	public static void Link(SageNodeSlotConfig from, SageNodeSlotConfig to, int output = 0, int input = 0)
	{
		from.NodePortOutputs[output].NodePortLinkGuids.Add(to.NodePortInputs[input].NodePortConfig.Strings.Get("Guid", ""));
	}

	/// <summary>An object with an Animation holding the clips (name and length, in pairs) and a
	/// controller running this library, after its first frame.</summary>
	public SageController Run(params object[] clips)
	{
		PlayerLoop.Clear();
		GameObject go = new GameObject("Character");
		Animation animation = go.AddComponent<Animation>();
		for (int i = 0; i < clips.Length; i += 2)
			animation.AddClip(new AnimationClip((string)clips[i], (float)clips[i + 1]), (string)clips[i]);
		SageController controller = go.AddComponent<SageController>();
		controller.libraryAsset = new SageLibraryAsset();
		controller.libraryAsset.Config = Library;
		PlayerLoop.Step(0.02f);
		return controller;
	}
}
