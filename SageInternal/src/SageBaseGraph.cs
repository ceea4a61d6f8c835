/*
 * Runs the life cycle shared by graphs of nodes: building nodes from a saved config, initialising
 * their ports, fading the graph in and out, and passing updates and status changes on to each
 * node. Status and StatusPerc move together: Start and Stop set a fade speed from their time, and
 * each Update moves the fraction one step, switching to Active at 1 or Stopped at 0. Weights
 * multiply down the parent chain through FinalWeight, while the input weight eases separately
 * toward its target. Init and PostInit reach only the nodes present when they are called, so nodes
 * must first come from ReadFromConfig or AddNode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// Base for blend and state graphs. Start fades the graph in over the start time (Starting, then
	/// Active) and Stop fades it out (Stopping, then Stopped); every change of status reaches the
	/// nodes. GraphStarted is called on Start, GraphStopped on Stop, and GraphUpdated on each update
	/// while the graph runs. FinalWeight is the fade times the input weight times the parent graph's
	/// weight, or the library's global weight at the top.
	/// </summary>
	public abstract class SageBaseGraph : ISageGraph
	{
		/// <summary>
		/// Replaced by the config's own dictionary in ReadFromConfig.
		/// </summary>
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		/// <summary>
		/// A fresh Guid until ReadFromConfig reads a saved one.
		/// </summary>
		private Guid m_oGuid = Guid.NewGuid();
		private string m_szName = "Default";
		private ISageLibrary m_oLibrary;
		private ISageGraph m_oParentGraph;
		private ISageStateGraph m_oParentStateGraph;
		private ISageBlendGraph m_oParentBlendGraph;
		private ISageStateGraph m_oTopParentStateGraph;
		private ISageBlendGraph m_oTopParentBlendGraph;
		private List<ISageNode> m_oNodes = new List<ISageNode>();
		private ISageEditorGraph m_oEditor;

		private SageStateEnteredDelegate m_oGraphStarted;
		private SageStateUpdatedDelegate m_oGraphUpdated;
		private SageStateExitedDelegate m_oGraphStopped;

		private bool m_bVisualizeImmediately = false;
		private bool m_bVirtualGraph = false;

		/// <summary>
		/// StatusPerc is the fade fraction from 0 to 1; the speed is fraction per second, set by
		/// Start or Stop.
		/// </summary>
		private SageStatus m_eStatus = SageStatus.Stopped;
		private float m_fStatusPerc = 0.0f;
		private float m_fStatusSpeed = 0.0f;

		private float m_fInputWeight = 1.0f;
		private float m_fTargetInputWeight = 1.0f;
		/// <summary>
		/// Starts at 0, so the input weight only eases toward a target once SetTargetInputWeight
		/// has been given a positive transition time.
		/// </summary>
		private float m_fInputWeightSpeed = 0.0f;

		public SageConfigDictionary Config { get { return m_oConfig; } }
		public Guid Guid { get { return m_oGuid; } }
		public string Name { get { return m_szName; } }
		public ISageEditorGraph Editor { set { m_oEditor = value; } }
		public ISageLibrary Library { get { return m_oLibrary; } set { m_oLibrary = value; } }
		public List<ISageNode> Nodes { get { return m_oNodes; } }
		public abstract SageGraphType GraphType { get; }

		public SageStateEnteredDelegate GraphStarted { get { return m_oGraphStarted; } set { m_oGraphStarted = value; } }
		public SageStateUpdatedDelegate GraphUpdated { get { return m_oGraphUpdated; } set { m_oGraphUpdated = value; } }
		public SageStateExitedDelegate GraphStopped { get { return m_oGraphStopped; } set { m_oGraphStopped = value; } }

		public bool VisualizeImmediately { set { m_bVisualizeImmediately = value; } }
		public bool VirtualGraph { set { m_bVirtualGraph = value; } }

		public SageStatus Status { get { return m_eStatus; } }
		public float StatusPerc { get { return m_fStatusPerc; } }

		public ISageGraph ParentGraph
		{
			get { return m_oParentGraph; }
			set
			{
				m_oParentGraph = value;
				// Every new parent recomputes the cached nearest and top state and blend graphs.
				CacheParentGraphs();
			}
		}

		public ISageStateGraph ParentStateGraph { get { return m_oParentStateGraph; } }
		public ISageBlendGraph ParentBlendGraph { get { return m_oParentBlendGraph; } }
		public ISageStateGraph TopParentStateGraph { get { return m_oTopParentStateGraph; } }
		public ISageBlendGraph TopParentBlendGraph { get { return m_oTopParentBlendGraph; } }

		public virtual float CurrentTime { get { return 0.0f; } }
		public virtual float MaxTime { get { return 0.0f; } }

		/// <summary>
		/// For example, a graph halfway through its fade with input weight 0.8 has a base weight of
		/// 0.5 × 0.8 = 0.4.
		/// </summary>
		public float BaseWeight { get { return m_fStatusPerc * m_fInputWeight; } }

		public float FinalWeight
		{
			// Continuing the example, a parent whose FinalWeight is 0.5 gives 0.4 × 0.5 = 0.2; a
			// top graph uses the library's GlobalWeight instead, or 1 when it has no library.
			get { return BaseWeight * (m_oParentGraph != null ? m_oParentGraph.FinalWeight : (m_oLibrary != null ? m_oLibrary.GlobalWeight : 1.0f)); }
		}

		public float InputWeight
		{
			get { return m_fInputWeight; }
			set
			{
				// The target is set too, so any easing in progress stops at this value.
				m_fInputWeight = value;
				m_fTargetInputWeight = value;
			}
		}

		/// <summary>
		/// Nodes are created by the type each node config names, and read their configs.
		/// </summary>
		public virtual void ReadFromConfig(SageGraphConfig config)
		{
			m_oConfig = config.GraphConfig;
			// The saved Guid string is parsed; without one, the current Guid's string is parsed
			// back to itself.
			m_oGuid = new Guid(Config.Strings.Get("Guid", m_oGuid.ToString()));
			m_szName = Config.Strings.Get("Name", m_szName);
			for (int i = 0; i < config.NodeConfigs.Count; i++)
			{
				SageNodeConfig nodeConfig = config.NodeConfigs[i];
				// The node type is read as an int under "NodeType", defaulting to Base; each node
				// then reads its own config.
				ISageNode node = SageFactory.CreateNode(this, (SageNodeType)nodeConfig.NodeConfig.Ints.Get("NodeType", (int)SageNodeType.Base));
				node.ReadFromConfig(nodeConfig);
			}
		}

		public bool AddNode(ISageNode node)
		{
			// A node already present is refused with false, so the list holds each node once.
			if (m_oNodes.Contains(node))
				return false;
			m_oNodes.Add(node);
			return true;
		}

		public bool RemoveNode(ISageNode node)
		{
			return m_oNodes.Remove(node);
		}

		public virtual void Init()
		{
			// Initialises every input and output port of every slot, through Ports.
			List<ISageNodePort> ports = Ports();
			for (int i = 0; i < ports.Count; i++)
				ports[i].Init();
		}

		public virtual void PostInit()
		{
			for (int i = 0; i < m_oNodes.Count; i++)
				m_oNodes[i].PostInit();
		}

		/// <summary>
		/// Every port of every slot of the graph.
		/// </summary>
		public List<ISageNodePort> Ports()
		{
			List<ISageNodePort> ports = new List<ISageNodePort>();
			for (int i = 0; i < m_oNodes.Count; i++)
			{
				List<ISageNodeSlot> slots = m_oNodes[i].Slots;
				for (int j = 0; j < slots.Count; j++)
				{
					ports.AddRange(slots[j].Inputs);
					ports.AddRange(slots[j].Outputs);
				}
			}
			return ports;
		}

		/// <summary>
		/// The nearest and the furthest state and blend graphs above this one.
		/// </summary>
		public void CacheParentGraphs()
		{
			m_oParentStateGraph = null;
			m_oParentBlendGraph = null;
			m_oTopParentStateGraph = null;
			m_oTopParentBlendGraph = null;
			// Walks up the parent chain and stops at a graph with no parent or on reaching this
			// graph again; the first graph of each kind found is the nearest, the last the
			// furthest.
			for (ISageGraph graph = m_oParentGraph; graph != null && graph != this; graph = graph.ParentGraph)
			{
				if (graph is ISageStateGraph)
				{
					if (m_oParentStateGraph == null)
						m_oParentStateGraph = (ISageStateGraph)graph;
					m_oTopParentStateGraph = (ISageStateGraph)graph;
				}
				else if (graph is ISageBlendGraph)
				{
					if (m_oParentBlendGraph == null)
						m_oParentBlendGraph = (ISageBlendGraph)graph;
					m_oTopParentBlendGraph = (ISageBlendGraph)graph;
				}
			}
		}

		public virtual void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
			for (int i = 0; i < m_oNodes.Count; i++)
				m_oNodes[i].OnGraphStatusChanged(oldStatus, newStatus);
		}

		private void SetStatus(SageStatus status)
		{
			SageStatus oldStatus = m_eStatus;
			m_eStatus = status;
			OnGraphStatusChanged(oldStatus, status);
		}

		public bool IsActive()
		{
			// Invalid counts as inactive, like Stopped.
			return m_eStatus != SageStatus.Stopped && m_eStatus != SageStatus.Invalid;
		}

		public bool IsAnyChildActive()
		{
			for (int i = 0; i < m_oNodes.Count; i++)
			{
				if (m_oNodes[i].IsActive())
					return true;
			}
			return false;
		}

		public virtual void Start(float startTime)
		{
			// The speed is fraction per second: a start time of 0.5 gives 2, so 1/60 s updates
			// reach 1 after 30 frames.
			m_fStatusSpeed = startTime > 0.0f ? 1.0f / startTime : 0.0f;
			SetStatus(SageStatus.Starting);
			if (m_oGraphStarted != null)
				m_oGraphStarted();
			// Checking that the status is still Starting means that a GraphStarted callback which
			// changes the status is not overridden by the instant activation.
			if (startTime <= 0.0f && m_eStatus == SageStatus.Starting)
			{
				m_fStatusPerc = 1.0f;
				SetStatus(SageStatus.Active);
			}
		}

		public virtual void Stop(float stopTime)
		{
			// Stopping a stopped graph does nothing, and GraphStopped is not called.
			if (m_eStatus == SageStatus.Stopped)
				return;
			m_fStatusSpeed = stopTime > 0.0f ? 1.0f / stopTime : 0.0f;
			SetStatus(SageStatus.Stopping);
			if (m_oGraphStopped != null)
				m_oGraphStopped();
			if (stopTime <= 0.0f && m_eStatus == SageStatus.Stopping)
			{
				m_fStatusPerc = 0.0f;
				SetStatus(SageStatus.Stopped);
			}
		}

		public virtual void Update(float deltaTime)
		{
			// A stopped graph updates neither its weights nor its nodes.
			if (m_eStatus == SageStatus.Stopped)
				return;

			// The input weight eases in every running status, before the fade is handled.
			m_fInputWeight = Mathf.MoveTowards(m_fInputWeight, m_fTargetInputWeight, m_fInputWeightSpeed * deltaTime);
			if (m_eStatus == SageStatus.Starting)
			{
				m_fStatusPerc = Mathf.MoveTowards(m_fStatusPerc, 1.0f, m_fStatusSpeed * deltaTime);
				if (m_fStatusPerc >= 1.0f)
					SetStatus(SageStatus.Active);
			}
			else if (m_eStatus == SageStatus.Stopping)
			{
				m_fStatusPerc = Mathf.MoveTowards(m_fStatusPerc, 0.0f, m_fStatusSpeed * deltaTime);
				if (m_fStatusPerc <= 0.0f)
				{
					SetStatus(SageStatus.Stopped);
					// On reaching Stopped, the nodes get no update in this call and GraphUpdated
					// is not called.
					return;
				}
			}

			for (int i = 0; i < m_oNodes.Count; i++)
				m_oNodes[i].Update(deltaTime);

			// While Stopping, the nodes still update but GraphUpdated is skipped.
			if (m_oGraphUpdated != null && m_eStatus != SageStatus.Stopping)
				m_oGraphUpdated(deltaTime);
		}

		/// <summary>
		/// The input weight moves to the target at a rate that would take it from 0 to 1 in the
		/// transition time; at once when that time is 0.
		/// </summary>
		public virtual void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
		{
			m_fTargetInputWeight = targetInputWeight;
			if (fullTransitionTime > 0.0f)
			{
				// For example, a time of 2 gives 0.5 per second, so easing from 0.2 to 1 takes 1.6
				// seconds.
				m_fInputWeightSpeed = 1.0f / fullTransitionTime;
			}
			else
			{
				// At once: the speed is left unchanged and the weight jumps to the target.
				m_fInputWeight = targetInputWeight;
			}
		}
	}
}
