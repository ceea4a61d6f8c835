/*
 * Wraps a nested state graph, identified by a Guid, as a state slot. The slot resolves the graph
 * lazily through Library, forwards Start, Stop and target-weight calls to it, and takes its
 * finished, active and status answers from it when it resolves. ReadFromConfig sets the Guid and
 * the fade and cost values, and drops the cached graph so the next access looks it up again. When
 * the first input is a float, its value drives the nested graph's InputWeight, both in PostInit
 * and whenever that input changes.
 */
using System;
using UnityEngine;

namespace SageInternal
{
    public class SageStateMachineStateNodeSlot : SageBaseStateNodeSlot
    {
        #region Constructors
        public SageStateMachineStateNodeSlot()
        {
        }
        #endregion

        #region Factory Methods

        static private SageStateMachineStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageStateMachineStateNodeSlot();
        }

        static public void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.StateMachineState, new SageNodeSlotDefinition(new CreateNodeSlotDelegate(Create)));
        }

        #endregion
        #region Data

        /// <summary>
        /// Stays null until StateGraph is first read, and ReadFromConfig resets it.
        /// </summary>
        private ISageStateGraph m_oStateGraph;              // cached state graph object

        /// <summary>
        /// Remains Guid.Empty until ReadFromConfig supplies a value.
        /// </summary>
        private System.Guid m_oStateGraphGuid = Guid.Empty; // identifier of the state graph that will run

        private float m_fInTime = 0.25f;                    // time to fade-in
        private float m_fOutTime = 0.25f;                   // time to fade-out
        /// <summary>
        /// SageStatePathfinderNode adds this to the running path cost, and SageStatePathfinder
        /// never enters a state whose InCost is negative.
        /// </summary>
        private float m_fInCost = 1.0f;                     // default cost for being passed through in the state graph

        #endregion
        #region Properties

        public System.Guid StateGraphGuid
        {
            get
            {
                return m_oStateGraphGuid;
            }
        }

        public ISageStateGraph StateGraph
        {
            get
            {
                // The lookup is retried on every read while the result is null, for example when
                // Library is null or no graph has this Guid.
                if (m_oStateGraph == null)
                {
                    m_oStateGraph = Library != null ? Library.FindStateGraph(StateGraphGuid) : null;
                }
                return m_oStateGraph;
            }
        }

        #endregion
        #region ISageNodeSlot

        public override SageNodeSlotType NodeSlotType
        {
            get
            {
                return SageNodeSlotType.StateMachineState;
            }
        }

        public override bool IsFinished
        {
            get
            {
                // Counts as finished when there is no nested graph or none of its children is
                // active.
                if (StateGraph != null && StateGraph.IsAnyChildActive())
                {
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
                // An unresolved graph reports Stopped.
                return StateGraph != null ? StateGraph.Status : SageStatus.Stopped;
            }
        }

        public override WrapMode WrapMode
        {
            get
            {
                return WrapMode.Loop;
            }
        }


        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // For the parallel slot type, only the base ports are kept.
            if (NodeSlotType == SageNodeSlotType.ParallelStateMachineState)
            {
                return;
            }

            // State graphs get one untyped input and one untyped output. Blend graphs get only a
            // float input, which is the value PostInit and OnInputValueChanged use as the nested
            // graph's weight. Other graph types get nothing added here.
            if (Graph.GraphType == SageGraphType.State)
            {
                // create missing default input and outputs
                if (Inputs.Count == 0)
                {
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Input);
                }
                if (Outputs.Count == 0)
                {
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Output);
                }
            }
            else if (Graph.GraphType == SageGraphType.Blend)
            {
                // create missing default input with type float
                if (Inputs.Count == 0)
                {
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
                }
            }
        }

        public override void Start(float startTime)
        {
            // Base start runs before the nested graph starts, with the same start time.
            base.Start(startTime);

            if (StateGraph != null)
            {
                StateGraph.Start(startTime);
            }
        }

        public override void Stop(float stopTime)
        {
            // Base stop runs before the nested graph is stopped, with the same stop time.
            base.Stop(stopTime);

            if (StateGraph != null)
            {
                StateGraph.Stop(stopTime);
            }
        }

        public override void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
        {
            base.SetTargetInputWeight(targetInputWeight, fullTransitionTime);
            if (StateGraph != null)
            {
                // The weight and transition time are passed through unchanged.
                StateGraph.SetTargetInputWeight(targetInputWeight, fullTransitionTime);
            }
        }

        public override void PostInit()
        {
            if (StateGraph != null)
            {
                // Links the nested graph to the graph that contains this slot before base.PostInit
                // runs.
                StateGraph.ParentGraph = Graph;
            }

            // setup state with its input
            if (StateGraph != null && Inputs.Count > 0 && Inputs[0].VariableType == SageVariableType.Float)
            {
                // A null input value gives a weight of 0; otherwise the value is unboxed as a
                // float.
                StateGraph.InputWeight = (Inputs[0].Value != null ? (float)(Inputs[0].Value) : 0);
            }

            base.PostInit();
        }

        public override bool IsActive()
        {
            // Reports active whenever the nested graph is active, even if the base state would
            // not.
            if (StateGraph != null && StateGraph.IsActive())
            {
                return true;
            }

            return base.IsActive();
        }

        public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            // When the owning graph stops, the nested graph is stopped at once with time 0. A
            // nested graph that has a top parent blend graph is left running.
            base.OnGraphStatusChanged(oldStatus, newStatus);

            // In blend graphs, the nested state machine should not stop if
            // the state machine is no longer running
            if (StateGraph != null &&
                StateGraph.TopParentBlendGraph == null &&
                newStatus == SageStatus.Stopped
            )
            {
                StateGraph.Stop(0);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            base.OnInputValueChanged(source, portIndex, value);

            // setup state with its input
            if (StateGraph != null && portIndex == 0 && Inputs.Count > 0 && Inputs[0].VariableType == SageVariableType.Float)
            {
                // Only port 0 sets the weight, so changes on other inputs pass through to the base
                // only.
                StateGraph.InputWeight = (float)value;
            }
        }

        #region Config

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // Reads the stored Guid string, defaulting to the empty Guid's text. A malformed
            // string makes the Guid constructor throw a FormatException.
            m_oStateGraphGuid = new Guid(Config.Strings.Get("StateGraphGuid", Guid.Empty.ToString()));
            // Clears the cache so StateGraph resolves the Guid just read.
            m_oStateGraph = null;

            // The current field values act as defaults, so missing keys keep 0.25, 0.25 and 1.0.
            m_fInTime = Config.Floats.Get("InTime", m_fInTime);
            m_fOutTime = Config.Floats.Get("OutTime", m_fOutTime);
            m_fInCost = Config.Floats.Get("InCost", m_fInCost);
        }


        #endregion

        #endregion
    }
}
