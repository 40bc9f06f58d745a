using UnityEngine;

/// <summary>
/// Marks a model's own shadow child; CharacterGenerator.InitShadow hides that child when the
/// character gets a projection shadow instead.
/// </summary>
public class monsterShadowCtrl : MonoBehaviour
{
}
