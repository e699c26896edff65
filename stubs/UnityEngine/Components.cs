// Stand-in for Unity's engine (UnityEngine): renderers, materials, meshes, text, lights, cameras,
// animation, audio and particles. They keep their values; nothing is drawn or heard. A sound
// plays for its clip's length, an animation for its clip's length, in real time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
		public void SetFloat(string name, float value) { floats[name] = value; }

		internal Material Copy()
		{
			Material copy = new Material { name = name };
			foreach (KeyValuePair<string, Color> pair in colors) copy.colors[pair.Key] = pair.Value;
			foreach (KeyValuePair<string, float> pair in floats) copy.floats[pair.Key] = pair.Value;
			return copy;
		}
	}

	public sealed class Mesh : Object
	{
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class AudioClip : Object
	{
		/// <summary>A blank clip lasts a second.</summary>
		public float length { get; private set; } = 1f;

		/// <summary>A silent clip of that many samples.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class Renderer : Component
	{
		private Material m_SharedMaterial;
		[NonSerialized]
		private Material m_Material;

		public bool enabled { get; set; } = true;

		/// <summary>This renderer's own copy of its material, made on first use, as in Unity (a
		/// material set here is shared until then).</summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = m_SharedMaterial != null ? m_SharedMaterial.Copy() : new Material { name = name };
				}
				return m_Material;
			}
			set
			{
				m_SharedMaterial = value;
				m_Material = null;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public sealed class Light : Behaviour
	{
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// aspect is read-only here and always the screen's width over its height, unlike Unity,
		/// where a camera's aspect can also be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Screen pixels (0,0 at the bottom left) and the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = orthographic ? orthographicSize : Math.Max(local.z, 1e-5f) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float halfW = halfH * aspect;
			return new Vector3((local.x / halfW + 1f) * 0.5f * Screen.width, (local.y / halfH + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfH = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float halfW = halfH * aspect;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfW, (position.y / Screen.height * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public sealed class Animation : Behaviour
	{
		private float m_PlayedAt = float.NegativeInfinity;

		/// <summary>A blank clip lasts a second.</summary>
		public bool isPlaying { get { return Time.unscaledTime - m_PlayedAt < 1f; } }

		/// <summary>
		/// The clip name is ignored and Play always returns true here, unlike Unity, which returns
		/// false when the animation has no such clip.
		/// </summary>
		public bool Play(string animation)
		{
			m_PlayedAt = Time.unscaledTime;
			return true;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private bool m_Playing;
		private float m_StartedAt;
		private float m_Offset;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;

		/// <summary>Where in the clip the sound plays, in seconds.</summary>
		public float time
		{
			get { return m_Playing ? m_Offset + (Time.unscaledTime - m_StartedAt) * pitch : m_Offset; }
			set
			{
				m_Offset = value;
				m_StartedAt = Time.unscaledTime;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || time < clip.length); }
		}

		public void Play()
		{
			m_Playing = true;
			m_StartedAt = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Offset = 0f;
		}
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting,
	}

	public sealed class ParticleSystem : Component
	{
		private bool m_Playing;
		private bool m_Loop = true;
		private Color m_StartColor = Color.white;

		public bool isPlaying { get { return m_Playing; } }
		public MainModule main { get { return new MainModule(this); } }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		/// <summary>
		/// Both withChildren and stopBehavior are ignored here, unlike Unity, where child systems
		/// stop too and StopEmittingAndClear removes the live particles.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { m_Playing = false; }

		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public bool loop
			{
				get { return system.m_Loop; }
				set { system.m_Loop = value; }
			}

			public MinMaxGradient startColor
			{
				get { return system.m_StartColor; }
				// Only a plain color is kept, unlike Unity's MinMaxGradient, which can also hold
				// gradients and random ranges.
				set { system.m_StartColor = value.color; }
			}
		}

		public struct MinMaxGradient
		{
			public Color color;

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient { color = color }; }
		}
	}
}
