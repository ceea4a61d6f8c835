using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// Base for the slot of a state: how long it takes to enter and leave, what entering costs the
	/// path-finder (negative: it can't be entered now), and whether it has finished playing.
	/// </summary>
	public abstract class SageBaseStateNodeSlot : SageBaseNodeSlot
	{
		public abstract bool IsFinished { get; }
		public abstract float InTime { get; }
		public abstract float OutTime { get; }
		public abstract float InCost { get; }
		public abstract SageStatus Status { get; }
		public abstract WrapMode WrapMode { get; }

		public virtual void Start(float startTime)
		{
		}

		public virtual void Stop(float stopTime)
		{
		}

		public virtual void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
		{
		}
	}
}
