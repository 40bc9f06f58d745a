/*
 * Hands out numbers from fixed sequences kept as comma-separated text in _int and _double, one per
 * read, wrapping round to the start. Each string is split and parsed on its first read and then
 * cached, so later changes to _int or _double are not seen.
 */
using System;
using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	public class GameRandom {
		public string _int;	/// String
		public string _double;	/// String

		// Non-generated code
                protected List<int> intList = null;
                protected List<double> doubleList = null;
                protected int intIdx = 0;
                protected int doubleIdx = 0;
    /// <summary>
    /// Equals the number of IntValue reads minus one, so it is -1 before any read; it keeps
    /// counting past the list length and is not wrapped.
    /// </summary>
    public int IndexOfInt { get { return intIdx-1; } }
                public int IntValue
                {
                    get
                    {
                        if(intList == null)
                        {
                            string[] vals = _int.Split(',');
                            intList = new List<int>();
                            foreach(string s in vals)
                                intList.Add(Convert.ToInt32(s));
                        }

                        // Post-increment plus modulo wraps round: with three values, the fourth
                        // and fifth reads return the first and second values again.
                        return intList[intIdx++%intList.Count];
                    }
                }
                
    public int IndexOfDobule { get { return doubleIdx-1; } }                
                public double DoubleValue
                {
                    get
                    {
                        if(doubleList == null)
                        {
                            string[] vals = _double.Split(',');
                            doubleList = new List<double>();
                            foreach(string s in vals)
                                doubleList.Add(Convert.ToDouble(s));
                        }

                        return doubleList[doubleIdx++%doubleList.Count];
                    }
                }
	}
}
