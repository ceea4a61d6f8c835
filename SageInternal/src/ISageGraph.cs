/*
 * Declares the contract for a graph of nodes inside a library. A graph is built from a config and
 * nested under a parent graph, and it exposes shortcuts to its nearest and topmost state or blend
 * parents. It is started, updated and stopped with times and a delta time. It reports its status,
 * progress, current and maximum time, and a set of weights. Callers can hook start, update and
 * stop callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
    public interface ISageGraph : ISageConfigOwner
    {
        Guid Guid { get; }

        void ReadFromConfig(SageGraphConfig config);

        /// <summary>
        /// Editor, VisualizeImmediately and VirtualGraph have setters only, so implementations can
        /// receive these values but callers cannot read them back through this interface.
        /// </summary>
        ISageEditorGraph Editor { set; }
        ISageLibrary Library { get; set; }
        ISageGraph ParentGraph { get; set; }

        /// <summary>
        /// These four parent lookups are read-only, while ParentGraph is settable.
        /// CacheParentGraphs is declared next to them as a separate call.
        /// </summary>
        ISageStateGraph ParentStateGraph { get; }
        ISageBlendGraph ParentBlendGraph { get; }
        ISageStateGraph TopParentStateGraph { get; }
        ISageBlendGraph TopParentBlendGraph { get; }

        List<ISageNode> Nodes { get; }

        SageGraphType GraphType { get; }

        /// <summary>
        /// Graph-level callbacks use the state entered, updated and exited delegate types.
        /// </summary>
        SageStateEnteredDelegate GraphStarted { get; set; }
        SageStateUpdatedDelegate GraphUpdated { get; set; }
        SageStateExitedDelegate GraphStopped { get; set; }

        string Name { get; }

        bool VisualizeImmediately { set; }
        bool VirtualGraph { set; }

        SageStatus Status { get; }
        float StatusPerc { get; }

        bool AddNode(ISageNode node);
        bool RemoveNode(ISageNode node);

        /// <summary>
        /// Init and PostInit are declared as two separate steps here, and nodes, ports, links and
        /// the library declare the same pair.
        /// </summary>
        void Init();
        void PostInit();
        void CacheParentGraphs();
        void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus);

        bool IsActive();
        bool IsAnyChildActive();

        void Start(float startTime);
        void Stop(float stopTime);
        void Update(float deltaTime);
        /// <summary>
        /// InputWeight can be set at once through its setter, or given a target with a transition
        /// time through this method.
        /// </summary>
        void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime);

        float CurrentTime { get; }
        float MaxTime { get; }
        /// <summary>
        /// FinalWeight and BaseWeight are read-only. InputWeight is the only weight callers can
        /// set.
        /// </summary>
        float FinalWeight { get; }
        float BaseWeight { get; }
        float InputWeight { get; set; }
    }
}
