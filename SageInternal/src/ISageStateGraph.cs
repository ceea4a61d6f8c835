/*
 * Declares the contract for a graph of named states on an animation layer, with calls to force or
 * transition into a state and to add or remove mixing transforms on Unity AnimationState objects.
 */
using UnityEngine;

namespace SageInternal
{
    public interface ISageStateGraph : ISageConfigOwner, ISageGraph
    {
        int Layer { get; }
        AnimationBlendMode BlendMode { get; set; }
        bool StartActive { get; set; }
        bool Parallel { get; set; }
        string CurrentState { get; }
        string InitialState { get; }
        bool ForceState(string stateName);
        bool ForceState(string stateName, float transitionTime);
        bool TransitionToState(string stateName);
        void UpdateAllMixingTransforms();
        void RemoveAllMixingTransforms();
        void AddMixingTransforms(AnimationState animState);
        void RemoveMixingTransforms(AnimationState animState);
    }
}
