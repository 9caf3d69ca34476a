// Plain stand-in for the Unity engine's camera, animation, sound, rendering and UI components.
// Output devices only hold their values (sound writes a line); art is a blank placeholder with a name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		/// <summary>The first active camera tagged "MainCamera".</summary>
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
	}

	public static class GeometryUtility
	{
		/// <summary>The six planes (left, right, bottom, top, near, far) of the camera's view, normals pointing inward.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
			float v = camera.fieldOfView * Mathf.Deg2Rad / 2;
			float h = (float)Math.Atan(Mathf.Tan(v) * Screen.width / Screen.height);
			return new[] {
				new Plane(r * Mathf.Cos(h) + f * Mathf.Sin(h), p),
				new Plane(-r * Mathf.Cos(h) + f * Mathf.Sin(h), p),
				new Plane(u * Mathf.Cos(v) + f * Mathf.Sin(v), p),
				new Plane(-u * Mathf.Cos(v) + f * Mathf.Sin(v), p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane)
			};
		}

		/// <summary>True unless the box lies wholly behind one of the planes.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes) {
				Vector3 n = plane.normal, e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (plane.GetDistanceToPoint(bounds.center) + reach < 0) return false;
			}
			return true;
		}
	}

	public enum WrapMode { Once, Loop }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
		public float time;
		internal float length;
		internal WrapMode wrapMode;
		internal bool playing;
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { name = newName, length = clip.length, wrapMode = clip.wrapMode });
		}

		/// <summary>Stops every other state and plays the named one from its start.</summary>
		public bool Play(string animation)
		{
			AnimationState state = states.FirstOrDefault(s => s.name == animation);
			if (state == null) return false;
			foreach (AnimationState s in states) s.playing = false;
			state.playing = true;
			state.time = 0;
			return true;
		}

		public bool IsPlaying(string name) { return states.Any(s => s.name == name && s.playing); }

		/// <summary>Moves the playing state on; a clip played once stops after its length.</summary>
		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in states.Where(s => s.playing)) {
				s.time += deltaTime * s.speed;
				if (s.wrapMode == WrapMode.Once && s.time >= s.length) s.playing = false;
			}
		}

		internal override void OnCloned()
		{
			states = states.Select(s => new AnimationState { name = s.name, speed = s.speed, length = s.length, wrapMode = s.wrapMode }).ToList();
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine("audio: " + clip.name + " " + volumeScale.ToString("0.00", CultureInfo.InvariantCulture));
		}
	}

	public class Texture : Object { }

	public class Shader : Object { }

	public class Sprite : Object { }

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public Texture mainTexture;
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : new Vector4(); }
	}

	public class Renderer : Component
	{
		public Material[] materials = new Material[0];
		public Material material { get { return materials[0]; } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public Color color;
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public bool enableEmission = true;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
