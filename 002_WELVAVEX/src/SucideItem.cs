using UnityEngine;

/// <summary>
/// Destroys its object LifeTime seconds after it is enabled (effects enable it when shown).
/// </summary>
public class SucideItem : MonoBehaviour
{
	public float LifeTime = 2f;

	private float fElapsedTime = 0f;

	void OnEnable()
	{
		fElapsedTime = 0f;
	}

	void Update()
	{
		fElapsedTime += Time.deltaTime;
		if (fElapsedTime >= LifeTime)
			Destroy(gameObject);
	}
}
