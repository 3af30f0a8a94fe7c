// Stand-in for the Unity engine's plain components: Animator, Animation, AudioSource, ParticleSystem, renderers,
// colliders, AnimationCurve, StateMachineBehaviour. They hold their values; nothing is drawn, played or simulated.
// An Animator/Animation "plays" instantly: state info reports length 0 and isPlaying is false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = (keys ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); }
		public AnimationCurve() : this(new Keyframe[0]) { }
		public int length => m_Keys.Length;
		/// <summary>Cubic Hermite between keys using their tangents; clamped outside the keys.</summary>
		public float Evaluate(float t)
		{
			if (m_Keys.Length == 0) return 0f;
			if (t <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 0; i < m_Keys.Length - 1; i++)
			{
				var a = m_Keys[i]; var b = m_Keys[i + 1];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
				float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return m_Keys[m_Keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tan = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tan), new Keyframe(timeEnd, valueEnd, tan, 0));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
	}

	public struct AnimatorStateInfo
	{
		public float length => 0f;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		[SerializeField] public RuntimeAnimatorController runtimeAnimatorController;
		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (var c in name ?? "") h = (h ^ c) * 16777619; return h; }
		}
		public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
		public void SetTrigger(int id) => m_Params[id] = true;
		public void SetBool(string name, bool v) => m_Params[StringToHash(name)] = v;
		public void SetBool(int id, bool v) => m_Params[id] = v;
		public void SetInteger(int id, int v) => m_Params[id] = v;
		public void Play(string stateName) { }
		public void Play(int stateNameHash, int layer, float normalizedTime) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public sealed class Animation : Behaviour
	{
		public bool isPlaying => false;
		/// <summary>
		/// This always reports success and starts nothing, whereas Unity returns false when there
		/// is no animation by that name.
		/// </summary>
		public bool Play(string animation) => true;
		public void Stop() { }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] public AudioClip clip;
		[SerializeField] public float volume = 1f;
		[SerializeField] public bool loop;
		[SerializeField] public bool mute;
		public float time { get; set; }
		public void Play() { }
		public void Stop() { }
	}

	public sealed class ParticleSystem : Component { }

	public class Renderer : Component
	{
		[SerializeField] internal Material m_Material;
		[SerializeField] public int sortingOrder;
		[SerializeField] public int sortingLayerID;
		public Material material
		{
			get { if (m_Material == null) m_Material = new Material(Shader.Find("Standard")); return m_Material; }
		}
	}
	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] public Sprite sprite;
		[SerializeField] public Color color = Color.white;
		[SerializeField] public bool flipY;
	}
	public sealed class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] public Mesh sharedMesh;
	}
	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
	}

	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		/// <summary>
		/// A plain Collider gives a zero-size box at the transform position whatever its shape,
		/// whereas Unity gives the collider's world-space bounding box.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public sealed class BoxCollider : Collider
	{
		[SerializeField] public Vector3 center;
		[SerializeField] public Vector3 size = Vector3.one;
		/// <summary>
		/// Rotation is ignored because the box is only moved and scaled, whereas Unity's bounds
		/// enclose the rotated box, so a turned collider can give a smaller box here than in Unity.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}

	public struct SortingLayer
	{
		public static int NameToID(string name) => string.IsNullOrEmpty(name) || name == "Default" ? 0 : Animator.StringToHash(name);
	}

	public class MissingReferenceException : Exception { }
}
