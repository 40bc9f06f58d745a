/*
 * Sets every label in LabelList to OnColor when the toggle is checked and to OffColor otherwise;
 * an empty list changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class EFUIToggleChangeLabel : MonoBehaviour
{
    public Color OnColor;
    public Color OffColor;

    public List<UILabel> LabelList = new List<UILabel>();

    public void OnValueChange(bool isChecked)
    {
        foreach (UILabel each in LabelList)
        {
            if (isChecked)
                each.color = OnColor;
            else
                each.color = OffColor;
        }
    }
}
