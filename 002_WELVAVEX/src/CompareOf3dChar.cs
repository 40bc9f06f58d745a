/*
 * Orders 3D characters by ascending GetModelSize, with equal sizes as ties.
 */
using System.Collections;

using ICSharpCode.SharpZipLib.Zip;

using System.Collections.Generic;
using System.Security;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;


public class CompareOf3dChar : IComparer<Common_3dCharacter>
{
    public int Compare(Common_3dCharacter com3dChar1, Common_3dCharacter com3dChar2)
    {
		// A smaller model sorts first; sizes 2 and 5 give -1.
		if (com3dChar1.GetModelSize () > com3dChar2.GetModelSize ())
		    return 1;
		else if (com3dChar1.GetModelSize () < com3dChar2.GetModelSize ())
		    return -1;
		else
			return 0;
    }
}
