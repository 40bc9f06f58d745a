// Stand-in for the NC effect plug-in: the effect component base with its speed-change
// notification, the animated-effect reset, the self-destroying effect, and the object helper.
// Effects draw nothing.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	// Told when the effect's speed changes (bRuntime: while it plays).
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
	}

	// Passes a speed change to every effect component on target and its children.
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		if (target == null)
		{
			return;
		}
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
		{
			effect.OnUpdateEffectSpeed(fSpeedRate, true);
		}
	}
}

public class NcEffectAniBehaviour : NcEffectBehaviour
{
	// Animation is not played, so there is nothing to rewind.
	public void ResetAnimation()
	{
	}
}

// Destroys its object once m_fLifeTime and then m_fSmoothDestroyTime have passed in game time.
public class NcAutoDestruct : NcEffectBehaviour
{
	public float m_fLifeTime = 2f;
	public float m_fSmoothDestroyTime;

	float mElapsed;

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed >= m_fLifeTime + m_fSmoothDestroyTime)
		{
			Destroy(gameObject);
			enabled = false;
		}
	}
}

public static class NgObject
{
	// A copy of prefab under parent, keeping the prefab's local position, rotation and scale.
	public static GameObject CreateGameObject(Transform parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		Transform source = prefab.transform;
		t.parent = parent;
		t.localPosition = source.localPosition;
		t.localRotation = source.localRotation;
		t.localScale = source.localScale;
		return go;
	}
}
