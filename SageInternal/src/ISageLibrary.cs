/*
 * Declares the library that holds blend graphs, state graphs and variables for one Animation
 * target and one movement target. It carries movement and rotation accumulators, a global speed
 * and a global weight. It can suspend its graphs to play named animations directly and resume them
 * later. It is built from a library config and driven by Init, PostInit and Update calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
    public interface ISageLibrary : ISageConfigOwner
    {
        void ReadFromConfig(SageLibraryConfig config);

        Animation AnimTarget { get; set; }
        GameObject MovementTarget { get; set; }

        /// <summary>
        /// Both accumulators can be read and written by callers. ApplyMovementDelegate has a setter
        /// only.
        /// </summary>
        Vector3 MovementAccumulator { get; set; }
        Vector3 RotationAccumulator { get; set; }

        SageApplyMovementDelegate ApplyMovementDelegate { set; }

        float GlobalSpeed { get; set; }
        float GlobalWeight { get; }

        List<ISageBlendGraph> BlendGraphs { get; }
        List<ISageStateGraph> StateGraphs { get; }

        List<ISageVariable> Variables { get; }

        void AddBlendGraph(ISageBlendGraph graph);
        void RemoveBlendGraph(ISageBlendGraph graph);

        /// <summary>
        /// Blend graphs are found by Guid. State graphs can be found by Guid or by name, and
        /// variables by name only.
        /// </summary>
        ISageBlendGraph FindBlendGraph(System.Guid guid);

        void AddStateGraph(ISageStateGraph graph);
        void RemoveStateGraph(ISageStateGraph graph);

        ISageStateGraph FindStateGraph(System.Guid guid);
        ISageStateGraph FindStateGraph(string name);

        void AddVariable(ISageVariable variable);

        ISageVariable FindVariable(string name);

        void Init();
        void PostInit();

        void Update(float deltaTime);

        bool IsSuspended { get; }

        /// <summary>
        /// Suspend and Resume take fade-out and fade-in times. IsSuspended reports the current
        /// state.
        /// </summary>
        void Suspend(float outTime);
        void Resume(float inTime);

        /// <summary>
        /// Both methods return a bool. The list version also takes a cross-blend time for moving
        /// between consecutive animations.
        /// </summary>
        bool SuspendAndPlayAnimation(string animation, float speed, float outTime, float inTime);
        bool SuspendAndPlayAnimations(List<string> animations, float speed,
            float outTime, float crossBlendTime, float inTime);
    }
}
