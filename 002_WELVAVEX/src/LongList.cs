/*
 * Holds one list of longs, created empty with each instance.
 */
using System.Collections.Generic;


public class LongList
{
	public List<long> list = new List<long>();
}
