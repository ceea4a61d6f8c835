/*
 * Slot that drives a blend graph from inside a state or blend graph. The graph is looked up in the
 * Library by the GUID read from config, then cached. Start, Stop and SetTargetInputWeight run the
 * base behaviour first, then forward to the graph when it resolves. Finishing, status and wrap
 * mode come from the graph, and a float input on port 0 feeds its input weight.
 */
using System;
using UnityEngine;

namespace SageInternal
{
	public class SageBlendGraphStateNodeSlot : SageBaseStateNodeSlot
	{
		#region Private
		ISageBlendGraph m_oBlendGraph = null;
		Guid m_oBlendGraphGuid = Guid.Empty;

		float m_fInTime = 0.25f;
		float m_fOutTime = 0.25f;

		float m_fInCost = 1.0f;
		#endregion

		#region Public
		public SageBlendGraphStateNodeSlot()
		{
		}

		public static void Register()
		{
			SageFactory.RegisterNodeSlotType(SageNodeSlotType.BlendGraphState, new SageNodeSlotDefinition(Create));
		}

		public Guid BlendGraphGuid
		{
			get
			{
				return m_oBlendGraphGuid;
			}
		}

		public ISageBlendGraph BlendGraph
		{
			get
			{
				// Only a non-null result is cached, so a failed lookup is retried on every access.
				if (m_oBlendGraph == null)
					m_oBlendGraph = (Library != null) ? Library.FindBlendGraph(BlendGraphGuid) : null;
				return m_oBlendGraph;
			}
		}

		public override SageNodeSlotType NodeSlotType
		{
			get { return SageNodeSlotType.BlendGraphState; }
		}

		/// <summary>
		/// Finished when no graph resolves or the graph is inactive. An active looping, ping-pong
		/// or clamp-forever graph never finishes. Other graphs finish once the remaining time is
		/// within OutTime: MaxTime 2, CurrentTime 1.8 and OutTime 0.25 leave 0.2, so true.
		/// </summary>
		public override bool IsFinished
		{
			get
			{
				if (BlendGraph != null && BlendGraph.IsActive())
				{
					if (BlendGraph.WrapMode == WrapMode.Loop ||
						BlendGraph.WrapMode == WrapMode.PingPong ||
						BlendGraph.WrapMode == WrapMode.ClampForever)
					{
						return false;
					}

					if (BlendGraph.MaxTime - BlendGraph.CurrentTime > OutTime)
						return false;
				}

				return true;
			}
		}

		public override float InTime
		{
			get
			{
				return m_fInTime;
			}
		}

		public override float OutTime
		{
			get
			{
				return m_fOutTime;
			}
		}

		public override float InCost
		{
			get
			{
				return m_fInCost;
			}
		}

		public override SageStatus Status
		{
			get
			{
				// Without a resolved graph the slot reports Stopped.
				if (BlendGraph == null)
					return SageStatus.Stopped;
				return BlendGraph.Status;
			}
		}

		public override WrapMode WrapMode
		{
			get
			{
				if (BlendGraph == null)
					return WrapMode.Default;
				return BlendGraph.WrapMode;
			}
		}

		public override void EnsureAllPortsCreated()
		{
			base.EnsureAllPortsCreated();

			// State graphs get one untyped input and one output, and blend graphs get one float
			// input. Ports are added only to empty lists, so repeated calls create none.
			if (Graph.GraphType == SageGraphType.State)
			{
				if (Inputs.Count == 0)
					SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Input);

				if (Outputs.Count == 0)
					SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Output);
			}
			else if (Graph.GraphType == SageGraphType.Blend)
			{
				if (Inputs.Count == 0)
					SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
			}
		}

		public override void Start(float startTime)
		{
			base.Start(startTime);

			if (BlendGraph != null)
			{
				BlendGraph.Start(startTime);
			}
		}

		public override void Stop(float stopTime)
		{
			base.Stop(stopTime);

			if (BlendGraph != null)
			{
				BlendGraph.Stop(stopTime);
			}
		}

		public override void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
		{
			base.SetTargetInputWeight(targetInputWeight, fullTransitionTime);

			if (BlendGraph != null)
			{
				BlendGraph.SetTargetInputWeight(targetInputWeight, fullTransitionTime);
			}
		}

		/// <summary>
		/// A null value on float port 0 sets the initial weight to 0.
		/// </summary>
		public override void PostInit()
		{
			// Inform upstream graph
			if (BlendGraph != null)
				BlendGraph.ParentGraph = Graph;

			// Hook input weight
			if (BlendGraph != null && Inputs.Count > 0 && Inputs[0].VariableType == SageVariableType.Float)
				BlendGraph.InputWeight = (Inputs[0].Value != null) ? (float)Inputs[0].Value : 0.0f;

			// base has to be last!
			base.PostInit();
		}

		public override bool IsActive()
		{
			// Active while either the blend graph or the base slot is active.
			if (BlendGraph != null && BlendGraph.IsActive())
				return true;

			return base.IsActive();
		}

		public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
			base.OnGraphStatusChanged(oldStatus, newStatus);

			// When the owning graph stops, only a top-level blend graph (no TopParentBlendGraph)
			// is stopped here, at time 0.
			if (BlendGraph != null && BlendGraph.TopParentBlendGraph == null && newStatus == SageStatus.Stopped)
			{
				BlendGraph.Stop(0);
			}
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
		}

		public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
		{
			base.OnInputValueChanged(source, portIndex, value);

			// Only port 0 feeds the weight, and only when that port is a float.
			if (portIndex == 0)
			{
				if (BlendGraph != null && Inputs.Count > 0 && Inputs[0].VariableType == SageVariableType.Float)
					BlendGraph.InputWeight = (float)value;
			}
		}

		public override void ReadFromConfig(SageNodeSlotConfig config)
		{
			base.ReadFromConfig(config);

			// A missing key yields the empty GUID. Clearing the cache makes the next BlendGraph
			// access look up the new GUID.
			m_oBlendGraphGuid = new Guid(Config.Strings.Get("BlendGraphGuid", Guid.Empty.ToString()));
			m_oBlendGraph = null;

			// Absent keys keep the current values, 0.25, 0.25 and 1.0 by default.
			m_fInTime	= Config.Floats.Get("InTime", m_fInTime);
			m_fOutTime	= Config.Floats.Get("OutTime", m_fOutTime);

			m_fInCost	= Config.Floats.Get("InCost", m_fInCost);
		}
		#endregion

		#region Private
		static SageBlendGraphStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
		{
			return new SageBlendGraphStateNodeSlot();
		}
		#endregion
	}
}
