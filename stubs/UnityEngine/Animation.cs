// Stand-in for the Unity engine (UnityEngine): legacy animation, with placeholder clips that have a
// name and a length but no curves. Not the engine; see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public sealed class AnimationClip : Object
	{
		readonly float clipLength;

		/// <summary>Stand-in: a placeholder clip of that length (the art is not part of the
		/// project).</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
		}

		public float length { get { return clipLength; } }

		/// <summary>How the clip's states play by default.</summary>
		public WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		internal float fadeTarget = -1f;
		internal float fadeSpeed;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public bool enabled;
		public float weight;
		public float time;
		public float speed = 1f;
		public int layer;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Limits the state to that part of the body; the placeholder clips animate nothing,
		/// so it does nothing.</summary>
		public void AddMixingTransform(Transform mix, bool recursive)
		{
		}

		public void RemoveMixingTransform(Transform mix)
		{
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		/// <summary>The clip that Play() plays.</summary>
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		/// <summary>Plays the clip at full weight from its start, stopping the others on its layer.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in states)
				if (other != state && other.layer == state.layer)
				{
					other.enabled = false;
					other.fadeTarget = -1f;
				}
			if (!state.enabled)
				state.time = 0f;
			state.enabled = true;
			state.weight = 1f;
			state.fadeTarget = -1f;
			return true;
		}

		/// <summary>Fades the clip in, and the others on its layer out, over the fade length.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state == null)
				return;
			foreach (AnimationState other in states)
			{
				if (other.layer != state.layer || !other.enabled)
					continue;
				other.fadeTarget = other == state ? 1f : 0f;
				other.fadeSpeed = 1f / fadeLength;
			}
			if (!state.enabled)
			{
				state.enabled = true;
				state.time = 0f;
				state.weight = 0f;
			}
			state.fadeTarget = 1f;
			state.fadeSpeed = 1f / fadeLength;
		}

		/// <summary>The animation step: every enabled state advances by its speed, and fades move on.
		/// A state that plays once (Once or Default) stops at its end and rewinds, as in the engine.</summary>
		internal void Advance(float deltaTime)
		{
			foreach (AnimationState state in states)
			{
				if (!state.enabled)
					continue;
				state.time += state.speed * deltaTime;
				if ((state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Default) && state.time >= state.length)
				{
					state.enabled = false;
					state.time = 0f;
					continue;
				}
				if (state.fadeTarget >= 0f)
				{
					state.weight = Mathf.MoveTowards(state.weight, state.fadeTarget, state.fadeSpeed * deltaTime);
					if (state.weight == state.fadeTarget)
					{
						state.enabled = state.fadeTarget > 0f;
						state.fadeTarget = -1f;
					}
				}
			}
		}

		internal override Component Clone()
		{
			Animation copy = (Animation)base.Clone();
			copy.states = states.ConvertAll(s => s.Copy());
			return copy;
		}
	}
}
