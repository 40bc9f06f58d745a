/*
 * Declares a panel type that adds no members to BasePanel.
 */
using UnityEngine;

public class CharacterSimpleInfoPanel : BasePanel {


}
