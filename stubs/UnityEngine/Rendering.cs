// Stand-in for the Unity engine (UnityEngine): cameras, shaders, renderers, text assets, particles and
// audio. There is no renderer and no sound device: each keeps what it was told so a run can see it.
// Not the engine; see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		/// <summary>There are no shader files: any name gives a shader of that name.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>Stand-in: the replacement shader in place, or null.</summary>
		public Shader replacementShader { get; private set; }

		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; }
		public void ResetReplacementShader() { replacementShader = null; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class Material : Object
	{
	}

	public sealed class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text) { content = text; }

		public string text { get { return content; } }
	}

	/// <summary>There is nothing to draw the particles on.</summary>
	public sealed class ParticleSystem : Component
	{
		public void Play() { }
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public int priority = 128;
		public bool loop;
		public AudioClip clip;

		/// <summary>Stand-in: every clip it was asked to play, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() { played.Add(clip); }

		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
