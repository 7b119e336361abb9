// Stand-in for the Unity engine's renderers, animation, particles and audio: plain components that
// record what they are told, with no rendering or sound.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material sharedMaterial;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;

		/// <summary>
		/// The sprite's size, scaled with the object, centred on its position.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector2 size = sprite != null ? sprite.m_Size : Vector2.zero;
				return new Bounds(transform.position, Vector3.Scale(new Vector3(size.x, size.y, 0), transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingOrder;
	}

	/// <summary>
	/// Records the state it is told to play, how many times a state was started, and the triggers it
	/// is given, in order.
	/// </summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string CurrentState;
		public int Plays;
		public readonly List<string> Triggers = new List<string>();

		public void SetTrigger(string name) { Triggers.Add(name); }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			CurrentState = stateName;
			Plays++;
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
		{
			CurrentState = stateName;
			Plays++;
		}
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public float normalizedTime;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool isPlaying { get; private set; }
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!m_States.TryGetValue(name, out AnimationState state)) m_States[name] = state = new AnimationState();
				return state;
			}
		}

		/// <summary>
		/// Unity gives null for a clip the component does not hold; this always gives a new clip of
		/// that name.
		/// </summary>
		public AnimationClip GetClip(string name) { return new AnimationClip { name = name }; }

		/// <summary>
		/// Always reports true, where Unity returns false when there is no default clip to play.
		/// </summary>
		public bool Play() { return isPlaying = true; }

		public void Stop() { isPlaying = false; }

		/// <summary>
		/// Stops everything, not just the named state as Unity does.
		/// </summary>
		public void Stop(string name) { isPlaying = false; }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) { isPlaying = true; }

		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public int OneShots { get; private set; }

		public void Play() { isPlaying = true; time = 0; }

		public void Stop() { isPlaying = false; }

		public void Pause() { isPlaying = false; }

		public void PlayOneShot(AudioClip shot) { OneShots++; }
	}
}
