/*
 * Declares a float variable with a range, a settable value, a target value and a normalized
 * reading, plus increase and decrease rates for optionally limited change.
 */
using UnityEngine;

namespace SageInternal
{
    public interface ISageFloatVariable : ISageConfigOwner, ISageVariable
    {
        float Min { get; }
        float Max { get; }
        float Value { get; set; }
        float TargetValue { get; }
        float NormalizedValue { get; }
        bool LimitChange { get; }
        float IncreaseRate { get; }
        float DecreaseRate { get; }
        bool ChangeActive { get; }

        void CommitChange();
    }
}
