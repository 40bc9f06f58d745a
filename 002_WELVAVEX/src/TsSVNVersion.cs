using UnityEngine;

/// <summary>
/// Holds a version string that no code shown here sets.
/// </summary>
public class TsSVNVersion : MonoBehaviour 
{
	string				strVersion;

	// Use this for initialization
	public void Start () 
	{
		
	}
}
