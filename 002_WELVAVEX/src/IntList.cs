/*
 * Holds one list of integers, created empty with each instance.
 */
using System.Collections.Generic;


public class IntList
{
	public List<int> list = new List<int>();
}
