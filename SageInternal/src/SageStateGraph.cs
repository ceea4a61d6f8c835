/*
 * Runs a set of state nodes where one state at a time is current and each change fades the old
 * state out and the new one in. Start starts the parallel state machine states, then force-enters
 * the initial state. TransitionToState queues the states on a path and enters them one by one.
 * Update uses that queue, or else the cheapest linked state, each time the current state finishes.
 * Stop clears the queue and stops everything. Mixing transforms named in the config are resolved
 * against the anim target in PostInit and applied to the clip states on request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// States that cross-fade. Start enters the initial state and starts the parallel state machine
	/// states. ForceState cross-fades to a state at once; TransitionToState takes the path-finder's
	/// cheapest path, playing each state on it until it has finished. A finished state with nothing
	/// left on its path moves on to the cheapest state it links to that can be entered. Conditions
	/// linked from the current state are made reactive. Layer, blend mode, StartActive, Parallel and
	/// the mixing transforms come from the config.
	/// </summary>
	public class SageStateGraph : SageBaseGraph, ISageStateGraph
	{
		private int m_nLayer = 0;
		private AnimationBlendMode m_eBlendMode = AnimationBlendMode.Blend;
		private bool m_bStartActive = false;
		private bool m_bParallel = false;
		/// <summary>
		/// An empty or unknown name makes Start fall back to the first state node that is not a
		/// parallel state machine state.
		/// </summary>
		private string m_szInitialState = string.Empty;
		private List<SageMixingTransfromConfig> m_oMixingConfigs = new List<SageMixingTransfromConfig>();
		private List<SageMixingTransfrom> m_oMixingTransforms = new List<SageMixingTransfrom>();

		private SageBaseStateNode m_oCurrentState;
		/// <summary>
		/// States still to enter after the current one on a TransitionToState path. ForceState, a
		/// new transition and Stop all clear it.
		/// </summary>
		private Queue<SageBaseStateNode> m_oPath = new Queue<SageBaseStateNode>();

		public SageStateGraph()
		{
		}

		static private SageStateGraph Create(SageGraphConfig graphConfig)
		{
			return new SageStateGraph();
		}

		public static void Register()
		{
			SageGraphDefinition definition = new SageGraphDefinition();
			definition.createFunc = Create;
			SageFactory.RegisterGraphType(SageGraphType.State, definition);
		}

		public override SageGraphType GraphType { get { return SageGraphType.State; } }

		public int Layer { get { return m_nLayer; } }
		public AnimationBlendMode BlendMode { get { return m_eBlendMode; } set { m_eBlendMode = value; } }
		public bool StartActive { get { return m_bStartActive; } set { m_bStartActive = value; } }
		public bool Parallel { get { return m_bParallel; } set { m_bParallel = value; } }
		public string InitialState { get { return m_szInitialState; } }

		public string CurrentState
		{
			get { return m_oCurrentState != null ? m_oCurrentState.Name : null; }
		}

		public SageBaseStateNodeSlot CurrentStateSlot
		{
			get { return m_oCurrentState != null ? m_oCurrentState.StateSlot : null; }
		}

		public SageBaseStateNode FindState(string stateName)
		{
			for (int i = 0; i < Nodes.Count; i++)
			{
				if (Nodes[i] is SageBaseStateNode && ((SageBaseStateNode)Nodes[i]).Name == stateName)
					return (SageBaseStateNode)Nodes[i];
			}
			return null;
		}

		public override void ReadFromConfig(SageGraphConfig config)
		{
			base.ReadFromConfig(config);
			// Each key is read with the field's current value as the fallback.
			m_nLayer = Config.Ints.Get("Layer", m_nLayer);
			m_eBlendMode = (AnimationBlendMode)Config.Ints.Get("BlendMode", (int)m_eBlendMode);
			m_bStartActive = Config.Bools.Get("StartActive", m_bStartActive);
			m_bParallel = Config.Bools.Get("Parallel", m_bParallel);
			m_szInitialState = Config.Strings.Get("InitialState", m_szInitialState);
			m_oMixingConfigs.Clear();
			// The transforms are stored as a count plus indexed keys. A count of 2 reads
			// MixingTransformName0, MixingTransformName1 and their Recursive keys, and a missing
			// Recursive key counts as true.
			int count = Config.Ints.Get("MixingTransformCount", 0);
			for (int i = 0; i < count; i++)
			{
				m_oMixingConfigs.Add(new SageMixingTransfromConfig(Config.Strings.Get("MixingTransformName" + i, string.Empty),
					Config.Bools.Get("MixingTransformRecursive" + i, true)));
			}
		}

		/// <summary>
		/// Mixing transforms are found by name below the library's anim target.
		/// </summary>
		public override void PostInit()
		{
			base.PostInit();
			m_oMixingTransforms.Clear();
			// This needs the anim target, so it runs here rather than in ReadFromConfig. A name
			// with no matching transform is dropped without notice.
			if (Library != null && Library.AnimTarget != null)
			{
				for (int i = 0; i < m_oMixingConfigs.Count; i++)
				{
					Transform transform = FindTransform(Library.AnimTarget.transform, m_oMixingConfigs[i].m_szName);
					if (transform != null)
						m_oMixingTransforms.Add(new SageMixingTransfrom(transform, m_oMixingConfigs[i].m_bRecursive));
				}
			}
		}

		/// <summary>
		/// Depth-first search that checks the transform itself before its children, so the first
		/// match in child order wins.
		/// </summary>
		private static Transform FindTransform(Transform parent, string name)
		{
			if (parent.name == name)
				return parent;
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform found = FindTransform(parent.GetChild(i), name);
				if (found != null)
					return found;
			}
			return null;
		}

		public override void Start(float startTime)
		{
			base.Start(startTime);
			// Parallel state machine states run alongside the current state, so they start here
			// and never go through ForceState.
			for (int i = 0; i < Nodes.Count; i++)
			{
				if (Nodes[i] is SageParallelStateMachineStateNode)
					((SageBaseStateNode)Nodes[i]).StateSlot.Start(startTime);
			}
			SageBaseStateNode initial = FindState(m_szInitialState);
			if (initial == null)
			{
				for (int i = 0; i < Nodes.Count; i++)
				{
					if (Nodes[i] is SageBaseStateNode && !(Nodes[i] is SageParallelStateMachineStateNode))
					{
						initial = (SageBaseStateNode)Nodes[i];
						break;
					}
				}
			}
			// startTime serves as both the fade-out and fade-in time. There is no current state at
			// this point unless Start runs twice.
			if (initial != null)
				ForceState(initial, startTime);
		}

		public override void Stop(float stopTime)
		{
			// Clearing the path first keeps a pending transition from going on after the graph
			// stops.
			base.Stop(stopTime);
			m_oPath.Clear();
			for (int i = 0; i < Nodes.Count; i++)
			{
				if (Nodes[i] is SageParallelStateMachineStateNode)
					((SageBaseStateNode)Nodes[i]).StateSlot.Stop(stopTime);
			}
			if (m_oCurrentState != null)
				m_oCurrentState.StateSlot.Stop(stopTime);
			// A later Start or TransitionToState then enters its state directly instead of finding
			// a path.
			m_oCurrentState = null;
		}

		public bool ForceState(string stateName)
		{
			SageBaseStateNode state = FindState(stateName);
			// With no time given, the target state's own InTime is used.
			return state != null && ForceState(state, state.StateSlot.InTime);
		}

		public bool ForceState(string stateName, float transitionTime)
		{
			SageBaseStateNode state = FindState(stateName);
			return state != null && ForceState(state, transitionTime);
		}

		/// <summary>
		/// The current state fades out and the new one in over the transition time.
		/// </summary>
		public bool ForceState(SageBaseStateNode state, float transitionTime)
		{
			if (state == null || state.StateSlot == null)
				return false;
			m_oPath.Clear();
			EnterState(state, transitionTime, transitionTime);
			return true;
		}

		public bool TransitionToState(string stateName)
		{
			return TransitionToState(FindState(stateName));
		}

		/// <summary>
		/// Leaves the current state for the first state on the cheapest path; the rest follow as
		/// each finishes. False when no path leads there.
		/// </summary>
		public bool TransitionToState(SageBaseStateNode state)
		{
			if (state == null)
				return false;
			// With no current state there is no start for a path, so the target is simply faded
			// in.
			if (m_oCurrentState == null)
				return ForceState(state, state.StateSlot.InTime);
			List<SageBaseStateNode> path = SageStatePathfinder.GetPath(this, m_oCurrentState, state);
			if (path == null)
				return false;
			m_oPath.Clear();
			// The entry at index 0 is never entered. A path of one entry therefore changes nothing
			// but still returns true.
			for (int i = 1; i < path.Count; i++)
				m_oPath.Enqueue(path[i]);
			if (m_oPath.Count > 0)
				EnterNext(m_oPath.Dequeue());
			return true;
		}

		private void EnterNext(SageBaseStateNode state)
		{
			// Unlike ForceState, the old state's OutTime and the new state's InTime can differ.
			EnterState(state, m_oCurrentState != null ? m_oCurrentState.StateSlot.OutTime : 0.0f, state.StateSlot.InTime);
		}

		private void EnterState(SageBaseStateNode state, float outTime, float inTime)
		{
			if (m_oCurrentState != null)
			{
				SageBaseStateNodeSlot oldSlot = m_oCurrentState.StateSlot;
				// The field is cleared before the old slot stops, so anything reading CurrentState
				// during that Stop sees no current state.
				m_oCurrentState = null;
				oldSlot.Stop(outTime);
			}
			m_oCurrentState = state;
			state.StateSlot.Start(inTime);
		}

		public override void Update(float deltaTime)
		{
			if (!IsActive())
				return;

			for (int i = 0; i < Nodes.Count; i++)
			{
				for (int j = 0; j < Nodes[i].Slots.Count; j++)
				{
					ISageNodeSlot slot = Nodes[i].Slots[j];
					// This runs before base.Update, so the condition slots update with their flags
					// already set. Only conditions whose first input is linked are touched.
					if (slot is SageConditionStateNodeSlot && slot.Inputs.Count > 0 && slot.Inputs[0].Links.Count > 0)
						((SageConditionStateNodeSlot)slot).ReactionActive = IsLinkedFromCurrent(slot);
				}
			}

			base.Update(deltaTime);

			// Several states can finish in the same update. The cap of Nodes.Count + 1 entries (4
			// with 3 nodes) stops a loop of states that finish at once from spinning forever.
			for (int hops = 0; hops <= Nodes.Count && m_oCurrentState != null && m_oCurrentState.StateSlot.IsFinished && IsActive(); hops++)
			{
				if (m_oPath.Count > 0)
				{
					EnterNext(m_oPath.Dequeue());
					continue;
				}
				// Once the queued path runs out, the graph moves on to the cheapest state linked
				// from the finished one. If there is none, the finished state stays current.
				SageBaseStateNode next = CheapestNext(m_oCurrentState.StateSlot);
				if (next == null)
					break;
				EnterNext(next);
			}
		}

		private bool IsLinkedFromCurrent(ISageNodeSlot slot)
		{
			SageBaseStateNodeSlot current = CurrentStateSlot;
			if (current == null || current.Outputs.Count == 0)
				return false;
			List<ISageNodeLink> links = current.Outputs[0].Links;
			for (int i = 0; i < links.Count; i++)
			{
				if (links[i].Target.Parent == slot)
					return true;
			}
			return false;
		}

		private static SageBaseStateNode CheapestNext(SageBaseStateNodeSlot slot)
		{
			SageBaseStateNode next = null;
			float cost = float.MaxValue;
			if (slot.Outputs.Count == 0)
				return null;
			List<ISageNodeLink> links = slot.Outputs[0].Links;
			for (int i = 0; i < links.Count; i++)
			{
				SageBaseStateNodeSlot target = links[i].Target.Parent as SageBaseStateNodeSlot;
				// A negative InCost means the state cannot be entered now. The strict comparison
				// keeps the earlier of two links with equal cost.
				if (target != null && target.Parent is SageBaseStateNode && target.InCost >= 0.0f && target.InCost < cost)
				{
					cost = target.InCost;
					next = (SageBaseStateNode)target.Parent;
				}
			}
			return next;
		}

		/// <summary>
		/// Applies every resolved mixing transform to one clip state. A null state is ignored.
		/// </summary>
		public void AddMixingTransforms(AnimationState animState)
		{
			if (animState == null)
				return;
			for (int i = 0; i < m_oMixingTransforms.Count; i++)
				animState.AddMixingTransform(m_oMixingTransforms[i].m_oTransform, m_oMixingTransforms[i].m_bRecursive);
		}

		public void RemoveMixingTransforms(AnimationState animState)
		{
			if (animState == null)
				return;
			for (int i = 0; i < m_oMixingTransforms.Count; i++)
				animState.RemoveMixingTransform(m_oMixingTransforms[i].m_oTransform);
		}

		public void UpdateAllMixingTransforms()
		{
			// This covers the clips of nested blend graphs as well. Removing before adding lets
			// the current set be applied again without stacking.
			List<SageAnimationClipNodeSlot> clips = SageBlendGraph.Clips(Nodes);
			for (int i = 0; i < clips.Count; i++)
			{
				RemoveMixingTransforms(clips[i].AnimState);
				AddMixingTransforms(clips[i].AnimState);
			}
		}

		public void RemoveAllMixingTransforms()
		{
			List<SageAnimationClipNodeSlot> clips = SageBlendGraph.Clips(Nodes);
			for (int i = 0; i < clips.Count; i++)
				RemoveMixingTransforms(clips[i].AnimState);
		}
	}
}
