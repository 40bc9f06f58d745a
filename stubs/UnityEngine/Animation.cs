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

		// The hash of the state's full path on the base layer, as Animator.StringToHash("Base Layer.Name") gives it.
		public int nameHash
		{
			get { return Animator.StringToHash("Base Layer." + (m_strName ?? "")); }
		}

		public bool IsName(string name)
		{
			return m_strName != null && (m_strName == name || "Base Layer." + m_strName == name);
		}
	}

	// An Animator plays the states of its controller placeholder (see AnimatorController below) when it names one:
	// it enters the state whose parameter is set once the current state's parameter is off, runs the state's clip
	// (or the clip an override controller puts in its place) at its speed, and calls the clip's events on the scripts
	// of its object as the clip passes their times. Without a controller a state is over as soon as it starts.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_dicBools = new Dictionary<string, bool>();
		readonly HashSet<string> m_setTriggers = new HashSet<string>();
		string m_strState;
		float m_fNormalizedTime;
		// The controller asset, a placeholder line ".m_Controller = <Resources path>" names it.
		[SerializeField] RuntimeAnimatorController m_Controller;

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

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
			Step(deltaTime);
		}

		// An object going inactive drops its animator's state and parameters (Unity's default, without
		// keepAnimatorStateOnDisable).
		internal void Rebind()
		{
			m_dicBools.Clear();
			m_setTriggers.Clear();
			m_strState = null;
			m_fNormalizedTime = 0f;
		}

		public void ForceStateNormalizedTime(float normalizedTime)
		{
			m_fNormalizedTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorController.State kState = Controller() == null ? null : Controller().Find(m_strState);
			if (kState == null)
				return new AnimatorStateInfo { m_strName = m_strState, normalizedTime = m_strState == null ? 1f : System.Math.Max(1f, m_fNormalizedTime) };
			return new AnimatorStateInfo { m_strName = m_strState, normalizedTime = m_fNormalizedTime, length = Clip(kState).length };
		}

		AnimatorController Controller()
		{
			RuntimeAnimatorController kController = runtimeAnimatorController;
			if (kController is AnimatorOverrideController kOverride)
				kController = kOverride.runtimeAnimatorController;
			return kController as AnimatorController;
		}

		AnimationClip Clip(AnimatorController.State kState)
		{
			AnimationClip kClip = runtimeAnimatorController is AnimatorOverrideController kOverride ? kOverride[kState.kClip.name] : null;
			return kClip ?? kState.kClip;
		}

		// One frame of the state machine (the engine runs it after the scripts' Update and coroutines).
		internal void Step(float fDelta)
		{
			AnimatorController kController = Controller();
			if (kController == null)
				return;
			AnimatorController.State kCurrent = kController.Find(m_strState);
			if (kCurrent == null || !GetBool(kCurrent.strParameter))
			{
				AnimatorController.State kNext = kController.ltStates.Find(x => x != kCurrent && GetBool(x.strParameter));
				if (kNext != null)
				{
					Play(kNext.strName);
					kCurrent = kNext;
				}
			}
			if (kCurrent == null)
				return;
			AnimationClip kClip = Clip(kCurrent);
			if (kClip.length <= 0f)
			{
				m_fNormalizedTime = 1f;
				return;
			}
			float fFrom = m_fNormalizedTime * kClip.length;
			float fTo = fFrom + fDelta * speed;
			m_fNormalizedTime = fTo / kClip.length;
			foreach (AnimationClip.ClipEvent kEvent in kClip.ltEvents)
			{
				// A looping clip calls its events again on each pass.
				for (float fAt = kEvent.fTime; fAt <= fTo; fAt += kClip.length)
				{
					if (fAt >= fFrom && !(fAt == fFrom && fFrom > 0f))
						gameObject.SendMessage(kEvent.strFunction, kEvent.strParameter, SendMessageOptions.DontRequireReceiver);
					if (!kCurrent.bLoop)
						break;
				}
				if (!enabled || Controller() == null || m_strState != kCurrent.strName)
					return;
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	// The controller asset (a .controller placeholder under Resources/), one state a line:
	//   Name: parameter, clip name, clip length in seconds, loop|once[, Function(Parameter)@time ...]
	// The parameter is the bool that enters the state; the clip may be replaced through an override controller by
	// its name; each event calls Function with the text Parameter (an enum parameter gets the member of that name).
	internal class AnimatorController : RuntimeAnimatorController
	{
		internal class State
		{
			internal string strName;
			internal string strParameter;
			internal bool bLoop;
			internal AnimationClip kClip;
		}

		internal List<State> ltStates = new List<State>();

		internal State Find(string strName)
		{
			return strName == null ? null : ltStates.Find(x => x.strName == strName);
		}

		internal static AnimatorController Read(string strFile)
		{
			AnimatorController kController = new AnimatorController();
			foreach (string strRaw in System.IO.File.ReadAllLines(strFile))
			{
				string strLine = strRaw.Trim();
				int iColon = strLine.IndexOf(':');
				if (strLine.Length == 0 || strLine.StartsWith("#") || iColon < 0)
					continue;
				string[] astrParts = strLine.Substring(iColon + 1).Split(',');
				State kState = new State();
				kState.strName = strLine.Substring(0, iColon).Trim();
				kState.strParameter = astrParts[0].Trim();
				kState.kClip = new AnimationClip();
				kState.kClip.name = astrParts[1].Trim();
				kState.kClip.length = float.Parse(astrParts[2], System.Globalization.CultureInfo.InvariantCulture);
				kState.bLoop = astrParts[3].Trim() == "loop";
				for (int i = 4; i < astrParts.Length; ++i)
					kState.kClip.ltEvents.Add(AnimationClip.ClipEvent.Parse(astrParts[i]));
				kController.ltStates.Add(kState);
			}
			return kController;
		}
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

	// A clip asset (an .anim placeholder under Resources/): "length = seconds" and "event = Function(Parameter)@time"
	// lines.
	public sealed class AnimationClip : Object
	{
		internal class ClipEvent
		{
			internal float fTime;
			internal string strFunction;
			internal string strParameter;

			// "Function(Parameter)@time"
			internal static ClipEvent Parse(string strText)
			{
				string strEvent = strText.Trim();
				int iAt = strEvent.LastIndexOf('@');
				int iOpen = strEvent.IndexOf('(');
				ClipEvent kEvent = new ClipEvent();
				kEvent.fTime = float.Parse(strEvent.Substring(iAt + 1), System.Globalization.CultureInfo.InvariantCulture);
				kEvent.strFunction = strEvent.Substring(0, iOpen < 0 ? iAt : iOpen).Trim();
				kEvent.strParameter = iOpen < 0 ? null : strEvent.Substring(iOpen + 1, strEvent.IndexOf(')') - iOpen - 1).Trim();
				return kEvent;
			}
		}

		internal List<ClipEvent> ltEvents = new List<ClipEvent>();

		public float length { get; set; }

		internal static AnimationClip Read(string strFile)
		{
			AnimationClip kClip = new AnimationClip();
			foreach (string strRaw in System.IO.File.ReadAllLines(strFile))
			{
				string strLine = strRaw.Trim();
				int iEquals = strLine.IndexOf('=');
				if (strLine.Length == 0 || strLine.StartsWith("#") || iEquals < 0)
					continue;
				string strKey = strLine.Substring(0, iEquals).Trim();
				string strValue = strLine.Substring(iEquals + 1).Trim();
				if (strKey == "length")
					kClip.length = float.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture);
				else if (strKey == "event")
					kClip.ltEvents.Add(ClipEvent.Parse(strValue));
			}
			return kClip;
		}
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
