/*
 * Built in a fixed order by the factory: targets are set, then ReadFromConfig, Init and PostInit
 * run, and Update follows once per frame. ReadFromConfig creates the variables and graphs and
 * rebuilds the port links from the Guids the ports saved. Init and PostInit visit variables first,
 * then state graphs, then blend graphs. Each Update steps the global weight, updates variables,
 * state graphs and blend graphs in turn, and advances any suspend clips. It then hands the
 * movement and rotation gathered through the public accumulator properties to the delegate or the
 * movement target, and zeroes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// A running library: its variables, blend graphs and state graphs, updated in that order each
	/// frame. The movement and rotation that clips add up over an update go to the apply-movement
	/// delegate, or move the movement target when it does not take them. Suspend and Resume fade the
	/// global weight out and in; while suspended the library can play clips of its own on the anim
	/// target, and it resumes when the last one ends.
	/// </summary>
	public class SageLibrary : ISageLibrary
	{
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		private Animation m_oAnimTarget;
		private GameObject m_oMovementTarget;
		/// <summary>
		/// Summed through the MovementAccumulator and RotationAccumulator setters during an update,
		/// then applied and reset at the end of Update.
		/// </summary>
		private Vector3 m_oMovementAccumulator = Vector3.zero;
		private Vector3 m_oRotationAccumulator = Vector3.zero;
		private SageApplyMovementDelegate m_oApplyMovementDelegate;
		private float m_fGlobalSpeed = 1.0f;

		private List<ISageBlendGraph> m_oBlendGraphs = new List<ISageBlendGraph>();
		private List<ISageStateGraph> m_oStateGraphs = new List<ISageStateGraph>();
		private List<ISageVariable> m_oVariables = new List<ISageVariable>();

		private bool m_bSuspended = false;
		private float m_fGlobalWeight = 1.0f;
		/// <summary>
		/// Change of the global weight per second, set by FadeGlobalWeight. A zero-time fade leaves
		/// it as it was.
		/// </summary>
		private float m_fGlobalWeightSpeed = 0.0f;

		/// <summary>
		/// Names of the suspend clips not yet started. PlayNextSuspendAnim removes each name as its
		/// clip starts.
		/// </summary>
		private List<string> m_oSuspendAnims = new List<string>();
		private float m_fSuspendSpeed = 1.0f;
		private float m_fSuspendCrossBlendTime = 0.0f;
		private float m_fSuspendInTime = 0.0f;
		/// <summary>
		/// The suspend clip now playing and fading in. Only one is held at a time.
		/// </summary>
		private AnimationState m_oSuspendState;
		private float m_fSuspendStateFadeSpeed = 0.0f;
		/// <summary>
		/// The previous suspend clip, fading out. Starting a further clip disables it at once.
		/// </summary>
		private AnimationState m_oSuspendFadingState;
		private float m_fSuspendFadingSpeed = 0.0f;

		public SageLibrary()
		{
		}

		public SageConfigDictionary Config { get { return m_oConfig; } }
		public Animation AnimTarget { get { return m_oAnimTarget; } set { m_oAnimTarget = value; } }
		public GameObject MovementTarget { get { return m_oMovementTarget; } set { m_oMovementTarget = value; } }
		public Vector3 MovementAccumulator { get { return m_oMovementAccumulator; } set { m_oMovementAccumulator = value; } }
		public Vector3 RotationAccumulator { get { return m_oRotationAccumulator; } set { m_oRotationAccumulator = value; } }
		public SageApplyMovementDelegate ApplyMovementDelegate { set { m_oApplyMovementDelegate = value; } }
		public float GlobalSpeed { get { return m_fGlobalSpeed; } set { m_fGlobalSpeed = value; } }
		public float GlobalWeight { get { return m_fGlobalWeight; } }
		public bool IsSuspended { get { return m_bSuspended; } }
		public List<ISageBlendGraph> BlendGraphs { get { return m_oBlendGraphs; } }
		public List<ISageStateGraph> StateGraphs { get { return m_oStateGraphs; } }
		public List<ISageVariable> Variables { get { return m_oVariables; } }

		/// <summary>
		/// Variables first, then the blend and state graphs, then the links between their ports,
		/// joined by the Guids the ports saved.
		/// </summary>
		public void ReadFromConfig(SageLibraryConfig config)
		{
			m_oConfig = config.LibraryConfig;
			m_fGlobalSpeed = Config.Floats.Get("GlobalSpeed", m_fGlobalSpeed);

			for (int i = 0; i < config.VariableConfigs.Count; i++)
			{
				SageVariableConfig variableConfig = config.VariableConfigs[i];
				// A missing VariableType counts as Float, and every type other than Input builds a
				// SageFloatVariable.
				SageVariableType variableType = (SageVariableType)variableConfig.VariableConfig.Ints.Get("VariableType", (int)SageVariableType.Float);
				ISageVariable variable = variableType == SageVariableType.Input ? new SageInputVariable() : new SageFloatVariable();
				variable.Parent = this;
				variable.ReadFromConfig(variableConfig);
				AddVariable(variable);
			}
			for (int i = 0; i < config.BlendGraphConfigs.Count; i++)
				AddBlendGraph((ISageBlendGraph)SageFactory.CreateGraph(this, SageGraphType.Blend, config.BlendGraphConfigs[i]));
			for (int i = 0; i < config.StateGraphConfigs.Count; i++)
				AddStateGraph((ISageStateGraph)SageFactory.CreateGraph(this, SageGraphType.State, config.StateGraphConfigs[i]));

			// Ports of every graph are mapped by Guid. When two ports share a Guid, the later one
			// owns the entry.
			List<ISageNodePort> allPorts = new List<ISageNodePort>();
			List<ISageGraph> graphs = AllGraphs();
			for (int i = 0; i < graphs.Count; i++)
				allPorts.AddRange(((SageBaseGraph)graphs[i]).Ports());
			Dictionary<Guid, SageNodePort> ports = new Dictionary<Guid, SageNodePort>();
			for (int i = 0; i < allPorts.Count; i++)
				ports[allPorts[i].Guid] = (SageNodePort)allPorts[i];
			for (int i = 0; i < allPorts.Count; i++)
			{
				SageNodePort port = (SageNodePort)allPorts[i];
				// Saved Guids that match no port are skipped. A link listed on both of its ends is
				// visited twice, and the GetLink check inside CanLink keeps the second visit from
				// adding a duplicate.
				for (int j = 0; j < port.LinkGuids.Count; j++)
				{
					SageNodePort other;
					if (!ports.TryGetValue(new Guid(port.LinkGuids[j]), out other))
						continue;
					// The output end becomes the source. When both ends share a direction, CanLink
					// refuses the pair.
					SageNodePort source = port.PortDirection == SageNodePortDirection.Output ? port : other;
					SageNodePort target = source == port ? other : port;
					if (source.CanLink(target))
					{
						SageNodeLink link = new SageNodeLink(source, target);
						source.AddLink(link);
						target.AddLink(link);
					}
				}
			}
		}

		private List<ISageGraph> AllGraphs()
		{
			List<ISageGraph> graphs = new List<ISageGraph>();
			// State graphs come before blend graphs, so Init and PostInit follow that order.
			for (int i = 0; i < m_oStateGraphs.Count; i++)
				graphs.Add(m_oStateGraphs[i]);
			for (int i = 0; i < m_oBlendGraphs.Count; i++)
				graphs.Add(m_oBlendGraphs[i]);
			return graphs;
		}

		public void AddBlendGraph(ISageBlendGraph graph)
		{
			// Adding a graph that is already listed does nothing. A new graph is tied to this
			// library as it is added.
			if (!m_oBlendGraphs.Contains(graph))
			{
				graph.Library = this;
				m_oBlendGraphs.Add(graph);
			}
		}

		public void RemoveBlendGraph(ISageBlendGraph graph)
		{
			m_oBlendGraphs.Remove(graph);
		}

		public ISageBlendGraph FindBlendGraph(Guid guid)
		{
			for (int i = 0; i < m_oBlendGraphs.Count; i++)
			{
				if (m_oBlendGraphs[i].Guid == guid)
					return m_oBlendGraphs[i];
			}
			return null;
		}

		public void AddStateGraph(ISageStateGraph graph)
		{
			if (!m_oStateGraphs.Contains(graph))
			{
				graph.Library = this;
				m_oStateGraphs.Add(graph);
			}
		}

		public void RemoveStateGraph(ISageStateGraph graph)
		{
			m_oStateGraphs.Remove(graph);
		}

		public ISageStateGraph FindStateGraph(Guid guid)
		{
			for (int i = 0; i < m_oStateGraphs.Count; i++)
			{
				if (m_oStateGraphs[i].Guid == guid)
					return m_oStateGraphs[i];
			}
			return null;
		}

		/// <summary>
		/// Returns the first state graph with that name, or null. This is the lookup that
		/// name-based callers such as SageController rely on.
		/// </summary>
		public ISageStateGraph FindStateGraph(string name)
		{
			for (int i = 0; i < m_oStateGraphs.Count; i++)
			{
				if (m_oStateGraphs[i].Name == name)
					return m_oStateGraphs[i];
			}
			return null;
		}

		public void AddVariable(ISageVariable variable)
		{
			if (!m_oVariables.Contains(variable))
			{
				variable.Parent = this;
				m_oVariables.Add(variable);
			}
		}

		public ISageVariable FindVariable(string name)
		{
			for (int i = 0; i < m_oVariables.Count; i++)
			{
				if (m_oVariables[i].Name == name)
					return m_oVariables[i];
			}
			return null;
		}

		public void Init()
		{
			// Variables start before the graphs, so graphs read the variables' initial values in
			// their own Init.
			for (int i = 0; i < m_oVariables.Count; i++)
				m_oVariables[i].Init();
			List<ISageGraph> graphs = AllGraphs();
			for (int i = 0; i < graphs.Count; i++)
				graphs[i].Init();
		}

		/// <summary>
		/// State graphs come first, as their states join the blend graphs they play to themselves;
		/// then the graphs learn their parents, the graphs under a state machine tell their nodes
		/// that they are stopped (so the clips they read stay disabled and rewound until their graph
		/// starts), the mixing transforms are applied, and the top state graphs marked StartActive
		/// start.
		/// </summary>
		public void PostInit()
		{
			for (int i = 0; i < m_oVariables.Count; i++)
				m_oVariables[i].PostInit();
			List<ISageGraph> graphs = AllGraphs();
			for (int i = 0; i < graphs.Count; i++)
				graphs[i].PostInit();
			for (int i = 0; i < graphs.Count; i++)
				graphs[i].CacheParentGraphs();
			for (int i = 0; i < graphs.Count; i++)
			{
				if (!graphs[i].IsActive() && graphs[i].TopParentStateGraph != null)
					graphs[i].OnGraphStatusChanged(SageStatus.Stopped, SageStatus.Stopped);
			}
			for (int i = 0; i < m_oStateGraphs.Count; i++)
				m_oStateGraphs[i].UpdateAllMixingTransforms();
			// Starting a graph iterates a snapshot array, so the loop is not affected if the state
			// graph list changes during a Start.
			ISageStateGraph[] stateGraphs = m_oStateGraphs.ToArray();
			for (int i = 0; i < stateGraphs.Length; i++)
			{
				// Only top-level graphs start here. A nested state graph has a ParentGraph and is
				// left to its parent.
				if (stateGraphs[i].StartActive && stateGraphs[i].ParentGraph == null)
					stateGraphs[i].Start(0.0f);
			}
		}

		public void Update(float deltaTime)
		{
			// After Suspend(0.5) the speed is 2, so the weight drops by about 0.033 per frame at
			// 60 frames a second and reaches 0 after half a second.
			m_fGlobalWeight = Mathf.MoveTowards(m_fGlobalWeight, m_bSuspended ? 0.0f : 1.0f, m_fGlobalWeightSpeed * deltaTime);

			// Variables, then state graphs, then blend graphs are updated, each from a snapshot
			// array so the loops are not disturbed if a list changes during an update.
			ISageVariable[] variables = m_oVariables.ToArray();
			for (int i = 0; i < variables.Length; i++)
				variables[i].Update(deltaTime);
			ISageStateGraph[] stateGraphs = m_oStateGraphs.ToArray();
			for (int i = 0; i < stateGraphs.Length; i++)
				stateGraphs[i].Update(deltaTime);
			ISageBlendGraph[] blendGraphs = m_oBlendGraphs.ToArray();
			for (int i = 0; i < blendGraphs.Length; i++)
				blendGraphs[i].Update(deltaTime);

			// Suspend clips are updated after the graphs, so their fades and hand-overs use this
			// frame's time.
			UpdateSuspendAnims(deltaTime);

			if (m_oMovementAccumulator != Vector3.zero || m_oRotationAccumulator != Vector3.zero)
			{
				// A delegate returning true has moved the target itself. With no delegate, or a
				// false result, the default move below runs.
				bool applied = m_oApplyMovementDelegate != null &&
					m_oApplyMovementDelegate(m_oMovementAccumulator, m_oRotationAccumulator, m_oMovementTarget);
				if (!applied && m_oMovementTarget != null)
				{
					Transform target = m_oMovementTarget.transform;
					// Movement is local to the target: it is turned by the current rotation before
					// the new rotation is applied. Facing +90° yaw, a movement of (0,0,1) moves
					// the target along world +x.
					target.position += target.rotation * m_oMovementAccumulator;
					target.rotation = target.rotation * Quaternion.Euler(m_oRotationAccumulator.x, m_oRotationAccumulator.y, m_oRotationAccumulator.z);
				}
				// Reset even when there is no movement target, so nothing carries over into the
				// next frame.
				m_oMovementAccumulator = Vector3.zero;
				m_oRotationAccumulator = Vector3.zero;
			}
		}

		public void Suspend(float outTime)
		{
			m_bSuspended = true;
			FadeGlobalWeight(outTime);
		}

		public void Resume(float inTime)
		{
			m_bSuspended = false;
			FadeGlobalWeight(inTime);
		}

		private void FadeGlobalWeight(float time)
		{
			// A zero or negative time snaps the weight at once and leaves the fade speed
			// unchanged.
			if (time > 0.0f)
			{
				m_fGlobalWeightSpeed = 1.0f / time;
			}
			else
			{
				m_fGlobalWeight = m_bSuspended ? 0.0f : 1.0f;
			}
		}

		public bool SuspendAndPlayAnimation(string animation, float speed, float outTime, float inTime)
		{
			// A single clip with no cross blend.
			return SuspendAndPlayAnimations(new List<string> { animation }, speed, outTime, 0.0f, inTime);
		}

		/// <summary>
		/// The library fades out over outTime while the first clip fades in; each clip hands over to
		/// the next over crossBlendTime, and the library fades back in over inTime as the last one
		/// ends. False when a clip is missing from the anim target.
		/// </summary>
		public bool SuspendAndPlayAnimations(List<string> animations, float speed,
			float outTime, float crossBlendTime, float inTime)
		{
			// Every name is checked before any state changes, so a false result leaves playback
			// and suspension as they were.
			if (m_oAnimTarget == null || animations.Count == 0)
				return false;
			for (int i = 0; i < animations.Count; i++)
			{
				if (m_oAnimTarget[animations[i]] == null)
					return false;
			}
			// Copied so that removing names as clips start leaves the caller's list untouched.
			m_oSuspendAnims = new List<string>(animations);
			m_fSuspendSpeed = speed;
			m_fSuspendCrossBlendTime = crossBlendTime;
			m_fSuspendInTime = inTime;
			Suspend(outTime);
			// The first clip fades in over outTime while the library fades out over the same time.
			PlayNextSuspendAnim(outTime);
			return true;
		}

		private void PlayNextSuspendAnim(float fadeTime)
		{
			// The clip that was playing starts fading out, and any clip already fading out is
			// disabled outright.
			FadeOutSuspendState(fadeTime);
			m_oSuspendState = m_oAnimTarget[m_oSuspendAnims[0]];
			m_oSuspendAnims.RemoveAt(0);
			m_oSuspendState.enabled = true;
			m_oSuspendState.time = 0.0f;
			// With no fade time the clip starts at full weight and its fade speed of 0 keeps it
			// there.
			m_oSuspendState.weight = fadeTime > 0.0f ? 0.0f : 1.0f;
			m_oSuspendState.speed = m_fSuspendSpeed;
			m_fSuspendStateFadeSpeed = fadeTime > 0.0f ? 1.0f / fadeTime : 0.0f;
		}

		private void FadeOutSuspendState(float fadeTime)
		{
			if (m_oSuspendFadingState != null)
				m_oSuspendFadingState.enabled = false;
			m_oSuspendFadingState = m_oSuspendState;
			// A zero fade time uses float.MaxValue, so the fading clip reaches weight 0 and is
			// disabled on the next update.
			m_fSuspendFadingSpeed = fadeTime > 0.0f ? 1.0f / fadeTime : float.MaxValue;
			m_oSuspendState = null;
		}

		private void UpdateSuspendAnims(float deltaTime)
		{
			if (m_oSuspendFadingState != null)
			{
				m_oSuspendFadingState.weight = Mathf.MoveTowards(m_oSuspendFadingState.weight, 0.0f, m_fSuspendFadingSpeed * deltaTime);
				if (m_oSuspendFadingState.weight <= 0.0f)
				{
					m_oSuspendFadingState.enabled = false;
					m_oSuspendFadingState = null;
				}
			}
			if (m_oSuspendState == null)
				return;
			m_oSuspendState.weight = Mathf.MoveTowards(m_oSuspendState.weight, 1.0f, m_fSuspendStateFadeSpeed * deltaTime);
			// A clip that the engine has stopped at its end (and rewound) has no time left.
			float timeLeft = !m_oSuspendState.enabled ? 0.0f :
				(m_oSuspendState.length - m_oSuspendState.time) / Mathf.Max(Mathf.Abs(m_oSuspendState.speed), 0.0001f);
			// With a clip length of 2, time 1.6 and speed 1, timeLeft is 0.4. With a cross blend
			// time of 0.5 the next clip starts and the two cross-fade over 0.5 seconds. With a
			// cross blend of 0, the next clip waits for timeLeft to reach 0.
			if (m_oSuspendAnims.Count > 0)
			{
				if (timeLeft <= m_fSuspendCrossBlendTime)
					PlayNextSuspendAnim(m_fSuspendCrossBlendTime);
			}
			else if (timeLeft <= m_fSuspendInTime)
			{
				// The last clip fades out over inTime as the library fades back in. The current
				// suspend clip is then null, so later updates only finish the fade-out.
				FadeOutSuspendState(m_fSuspendInTime);
				Resume(m_fSuspendInTime);
			}
		}
	}
}
