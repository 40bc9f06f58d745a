// Stands in for the Unity engine: Animator, Animation and their controllers and clips. Nothing animates; parameters
// and the requested state are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_strName;

		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }

		public int nameHash
		{
			get { return Animator.StringToHash(m_strName ?? ""); }
		}

		public bool IsName(string name)
		{
			return m_strName == name;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_dicBools = new Dictionary<string, bool>();
		readonly HashSet<string> m_setTriggers = new HashSet<string>();
		string m_strState;
		float m_fNormalizedTime;

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public static int StringToHash(string name)
		{
			int iHash = 0;
			foreach (char c in name)
				iHash = iHash * 31 + c;
			return iHash;
		}

		public void SetBool(string name, bool value)
		{
			m_dicBools[name] = value;
		}

		public bool GetBool(string name)
		{
			return m_dicBools.TryGetValue(name, out bool b) && b;
		}

		public void SetTrigger(string name)
		{
			m_setTriggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			m_setTriggers.Remove(name);
		}

		public void Play(string stateName)
		{
			m_strState = stateName;
			m_fNormalizedTime = 0f;
		}

		public void Update(float deltaTime)
		{
		}

		public void ForceStateNormalizedTime(float normalizedTime)
		{
			m_fNormalizedTime = normalizedTime;
		}

		// With no clips to play, a state is over as soon as it starts (normalized time 1, length 0).
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_strName = m_strState, normalizedTime = m_strState == null ? 1f : System.Math.Max(1f, m_fNormalizedTime) };
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimationClipPair
	{
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_dicClips = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClipPair[] clips { get; set; } = new AnimationClipPair[0];

		public AnimationClip this[string name]
		{
			get { return m_dicClips.TryGetValue(name, out AnimationClip kClip) ? kClip : null; }
			set { m_dicClips[name] = value; }
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		public bool Play()
		{
			return true;
		}

		public bool Play(string animation)
		{
			return true;
		}
	}
}
