using UnityEngine;

/// <summary>
/// Carries a value for a UI object (the item or index a button stands for) and a list of objects
/// that belong to it (RankingPanel toggles them as a group).
/// </summary>
public class ExtraObjectScript : MonoBehaviour
{
	public object data;
	public GameObject[] gameObjectArray = new GameObject[0];
}
