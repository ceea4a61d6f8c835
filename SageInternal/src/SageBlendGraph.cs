using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// Clips weighted by values. Its time and length are those of its longest clip. With SyncAnims
	/// the clips share one normalized speed, the weighted mean of their own (speed over length), and
	/// SyncNormalizedTime runs at it. Graphs nested in it by state slots start and stop with it.
	/// </summary>
	public class SageBlendGraph : SageBaseGraph, ISageBlendGraph
	{
		private WrapMode m_eWrapMode = WrapMode.Loop;
		private bool m_bSyncAnims = false;
		private float m_fSyncNormalizedTime = 0.0f;

		public SageBlendGraph()
		{
		}

		static private SageBlendGraph Create(SageGraphConfig graphConfig)
		{
			return new SageBlendGraph();
		}

		public static void Register()
		{
			SageGraphDefinition definition = new SageGraphDefinition();
			definition.createFunc = Create;
			SageFactory.RegisterGraphType(SageGraphType.Blend, definition);
		}

		public override SageGraphType GraphType { get { return SageGraphType.Blend; } }

		public WrapMode WrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }
		public bool SyncAnims { get { return m_bSyncAnims; } set { m_bSyncAnims = value; } }
		public float SyncNormalizedTime { get { return m_fSyncNormalizedTime; } }

		public float SyncNormalizedSpeed
		{
			get
			{
				float weights = 0.0f;
				float speeds = 0.0f;
				List<SageAnimationClipNodeSlot> clips = Clips();
				for (int i = 0; i < clips.Count; i++)
				{
					SageAnimationClipNodeSlot clip = clips[i];
					if (clip.AnimState != null && clip.GetMaxTime() > 0.0f)
					{
						weights += clip.InputWeight;
						speeds += clip.InputWeight * Mathf.Abs(clip.FinalSpeed) / clip.GetMaxTime();
					}
				}
				return weights > 0.0f ? speeds / weights : 0.0f;
			}
		}

		/// <summary>
		/// While the graph runs, a clip that the engine has stopped at its end (and rewound) counts as
		/// at its end; one that the library switches off while it is suspended at no weight does not.
		/// </summary>
		public override float CurrentTime
		{
			get
			{
				float time = 0.0f;
				List<SageAnimationClipNodeSlot> clips = Clips();
				for (int i = 0; i < clips.Count; i++)
				{
					AnimationState state = clips[i].AnimState;
					if (IsActive() && state != null && !state.enabled && !(Library.IsSuspended && Library.GlobalWeight == 0.0f))
						time = Mathf.Max(time, clips[i].GetMaxTime());
					else
						time = Mathf.Max(time, clips[i].GetCurrentTime());
				}
				return time;
			}
		}

		public override float MaxTime
		{
			get
			{
				float time = 0.0f;
				List<SageAnimationClipNodeSlot> clips = Clips();
				for (int i = 0; i < clips.Count; i++)
					time = Mathf.Max(time, clips[i].GetMaxTime());
				return time;
			}
		}

		/// <summary>
		/// The clip slots of this graph and of the blend graphs nested in it.
		/// </summary>
		public List<SageAnimationClipNodeSlot> Clips()
		{
			return Clips(Nodes);
		}

		/// <summary>
		/// The clip slots among the nodes and in the blend graphs their state slots play.
		/// </summary>
		public static List<SageAnimationClipNodeSlot> Clips(List<ISageNode> nodes)
		{
			List<SageAnimationClipNodeSlot> clips = new List<SageAnimationClipNodeSlot>();
			for (int i = 0; i < nodes.Count; i++)
				for (int j = 0; j < nodes[i].Slots.Count; j++)
				{
					ISageNodeSlot slot = nodes[i].Slots[j];
					if (slot is SageAnimationClipNodeSlot)
						clips.Add((SageAnimationClipNodeSlot)slot);
					else if (slot is SageBlendGraphStateNodeSlot && ((SageBlendGraphStateNodeSlot)slot).BlendGraph is SageBlendGraph)
						clips.AddRange(((SageBlendGraph)((SageBlendGraphStateNodeSlot)slot).BlendGraph).Clips());
				}
			return clips;
		}

		/// <summary>
		/// The wrap mode is read before the nodes, as the clips take it up when they read theirs.
		/// </summary>
		public override void ReadFromConfig(SageGraphConfig config)
		{
			m_eWrapMode = (WrapMode)config.GraphConfig.Ints.Get("WrapMode", (int)m_eWrapMode);
			m_bSyncAnims = config.GraphConfig.Bools.Get("SyncAnims", m_bSyncAnims);
			base.ReadFromConfig(config);
		}

		public override void Start(float startTime)
		{
			m_fSyncNormalizedTime = 0.0f;
			base.Start(startTime);
			List<SageBaseStateNodeSlot> states = NestedStates();
			for (int i = 0; i < states.Count; i++)
				states[i].Start(startTime);
		}

		public override void Stop(float stopTime)
		{
			base.Stop(stopTime);
			List<SageBaseStateNodeSlot> states = NestedStates();
			for (int i = 0; i < states.Count; i++)
				states[i].Stop(stopTime);
		}

		private List<SageBaseStateNodeSlot> NestedStates()
		{
			List<SageBaseStateNodeSlot> states = new List<SageBaseStateNodeSlot>();
			for (int i = 0; i < Nodes.Count; i++)
				for (int j = 0; j < Nodes[i].Slots.Count; j++)
					if (Nodes[i].Slots[j] is SageBaseStateNodeSlot)
						states.Add((SageBaseStateNodeSlot)Nodes[i].Slots[j]);
			return states;
		}

		public override void Update(float deltaTime)
		{
			if (m_bSyncAnims && IsActive())
				m_fSyncNormalizedTime = (m_fSyncNormalizedTime + SyncNormalizedSpeed * deltaTime) % 1.0f;
			base.Update(deltaTime);
		}
	}
}
