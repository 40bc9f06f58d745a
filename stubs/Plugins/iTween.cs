// Stand-in for the iTween animation plug-in: the argument table and the position shake, which
// moves nothing here.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// A table from alternating keys and values.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
	}
}
