/*
 * Adds no behaviour of its own: Set only runs the base tab's Set.
 */
using UnityEngine;

public class CharacterInfoTabSkin : CharacterInfoTabBase
{	
	public override void Set()
	{
		base.Set();
	}
}
