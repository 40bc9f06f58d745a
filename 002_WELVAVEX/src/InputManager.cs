using UnityEngine;

/// <summary>
/// Input component of the lobby state object; the lobby points GameCamera at the current main
/// camera whenever it shows a group.
/// </summary>
public class InputManager : MonoBehaviour
{
	public Camera GameCamera;
}
