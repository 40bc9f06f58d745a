/*
 * Named attachment point that `EFXLocaleChunk` looks up by spot name. In the editor it draws a
 * sphere whose radius scales with the magnitude of its world scale.
 */
using UnityEngine;

public class EFXLocator : MonoBehaviour
{
	public static string strEmptyName = "NewSpotName";
	public string strSpotName = strEmptyName;
	public float fScale = 1.0f;

	public bool bShowGizmo = true;
	public Color tGizmoColor = new Color( 255.0f / 255.0f, 130.0f / 255.0f, 0.0f );
	public float fGizmoRadius = 0.08f;

	#region gizmo method
	public void OnDrawGizmos()
	{
		if( !bShowGizmo ) return;

		Gizmos.color = tGizmoColor;
		Gizmos.DrawSphere( transform.position, fGizmoRadius * transform.lossyScale.magnitude );
	}
	#endregion
}
