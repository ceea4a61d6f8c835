using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// Builds graphs, nodes, slots and ports by type, and whole libraries from their configs. Every
	/// type registers itself through its Register().
	/// </summary>
	public static class SageFactory
	{
		private static Dictionary<SageGraphType, SageGraphDefinition> ms_oGraphTypes = new Dictionary<SageGraphType, SageGraphDefinition>();
		private static Dictionary<SageNodeType, SageNodeDefinition> ms_oNodeTypes = new Dictionary<SageNodeType, SageNodeDefinition>();
		private static Dictionary<SageNodeSlotType, SageNodeSlotDefinition> ms_oNodeSlotTypes = new Dictionary<SageNodeSlotType, SageNodeSlotDefinition>();

		static SageFactory()
		{
			SageBlendGraph.Register();
			SageStateGraph.Register();

			SageFloatVariableNode.Register();
			SageAnimationClipNode.Register();
			SageFloatBlendNode.Register();
			SageBlendGraphStateNode.Register();
			SageAnimListStateNode.Register();
			SageFloatMinNode.Register();
			SageFloatMaxNode.Register();
			SageConditionStateNode.Register();
			SageStateMachineStateNode.Register();
			SageParallelStateMachineStateNode.Register();

			SageFloatVariableNodeSlot.Register();
			SageAnimationClipNodeSlot.Register();
			SageFloatBlendControllerNodeSlot.Register();
			SageFloatBlendEntryNodeSlot.Register();
			SageBlendGraphStateNodeSlot.Register();
			SageAnimListStateNodeSlot.Register();
			SageAnimListStateCollectionNodeSlot.Register();
			SageFloatMinNodeSlot.Register();
			SageFloatMaxNodeSlot.Register();
			SageConditionStateNodeSlot.Register();
			SageTriggerNodeSlot.Register();
			SageStateMachineStateNodeSlot.Register();
			SageParallelStateMachineStateNodeSlot.Register();
		}

		/// <summary>
		/// There is no library debugger at run time.
		/// </summary>
		public static bool LibraryDebugActive
		{
			get { return false; }
		}

		public static void RegisterGraphType(SageGraphType graphType, SageGraphDefinition definition)
		{
			ms_oGraphTypes[graphType] = definition;
		}

		public static void RegisterNodeType(SageNodeType nodeType, SageNodeDefinition definition)
		{
			ms_oNodeTypes[nodeType] = definition;
		}

		public static void RegisterNodeSlotType(SageNodeSlotType nodeSlotType, SageNodeSlotDefinition definition)
		{
			ms_oNodeSlotTypes[nodeSlotType] = definition;
		}

		/// <summary>
		/// Builds a running library: variables, graphs with their nodes, slots and ports, and the
		/// links between ports, then Init and PostInit, which starts the StartActive state graphs.
		/// </summary>
		public static ISageLibrary CreateLibrary(SageLibraryConfig config, Animation animTarget, GameObject movementTarget)
		{
			SageLibrary library = new SageLibrary();
			library.AnimTarget = animTarget;
			library.MovementTarget = movementTarget;
			library.ReadFromConfig(config);
			library.Init();
			library.PostInit();
			return library;
		}

		public static ISageGraph CreateGraph(ISageLibrary library, SageGraphType graphType, SageGraphConfig config)
		{
			ISageGraph graph = ms_oGraphTypes[graphType].createFunc(config);
			graph.Library = library;
			graph.ReadFromConfig(config);
			return graph;
		}

		/// <summary>
		/// A new node of that type in the graph, with its own slots and their ports.
		/// </summary>
		public static ISageNode CreateNode(ISageGraph graph, SageNodeType nodeType)
		{
			ISageNode node = ms_oNodeTypes[nodeType].createFunc(null);
			node.Parent = graph;
			graph.AddNode(node);
			node.Init();
			return node;
		}

		/// <summary>
		/// A new slot of that type on the node, with its default ports.
		/// </summary>
		public static ISageNodeSlot CreateNodeSlot(ISageNode node, SageNodeSlotType nodeSlotType)
		{
			ISageNodeSlot slot = ms_oNodeSlotTypes[nodeSlotType].createFunc(null);
			slot.Parent = node;
			node.AddSlot(slot);
			slot.Init();
			slot.EnsureAllPortsCreated();
			return slot;
		}

		public static ISageNodePort CreateNodePort(ISageNodeSlot slot, SageNodePortType portType, SageVariableType variableType, SageNodePortDirection direction)
		{
			return CreateNodePort(slot, portType, variableType, false, direction);
		}

		/// <summary>
		/// With neverLinked set, the port is an output that nothing links to.
		/// </summary>
		public static ISageNodePort CreateNodePort(ISageNodeSlot slot, SageNodePortType portType, SageVariableType variableType, bool neverLinked, SageNodePortDirection direction)
		{
			ISageNodePort port = new SageNodePort(portType, variableType, direction, neverLinked);
			slot.AddPort(port);
			return port;
		}
	}
}
