/*
 * Costume thumbnail for the collection panel: spawns a non-clickable Common_IconSimple and keeps
 * the costume id that the panel reads on click.
 */
using UnityEngine;
using WELVAVEX;

public class CollectionCostumeIcon : BaseUIObject
{
    public GameObject iconRoot;
    public GameObject iconPrefab;

    Common_IconSimple iconSimple;
    public int costumeIdx;

    public void Init(int groupIdx, int iCostumeIdx)
    {   
        iconSimple = NGUITools.AddChild(iconRoot, iconPrefab).GetComponent<Common_IconSimple>();
        iconSimple.Set(groupIdx, iCostumeIdx, true);
        costumeIdx = iCostumeIdx;
        iconSimple.collider.enabled = false;
    }

}
