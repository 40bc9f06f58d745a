using UnityEngine;

#region ================================ UI Data ================================
/// <summary>
/// animation range
/// </summary>
public class CUSTOM_ANIMATION_DATA
{
    /// <summary>
    /// animation play delay time
    /// </summary>
    public float delayTime = 0.0f;
    /// <summary>
    /// animation ToPosition
    /// </summary>
    public Vector3 ToPosition = Vector3.zero;
    /// <summary>
    /// animation Scale
    /// </summary>
    public Vector3 FromScale = Vector3.zero;
    /// <summary>
    /// animation ToScale
    /// </summary>
    public Vector3 ToScale = Vector3.zero;
}
#endregion
