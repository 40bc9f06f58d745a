/*
 * Keeps two maps from string keys to CharacterStats, one for the atk side and one for def.
 */
using System;
using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	public class Stat {
		public Dictionary<string, CharacterStats> atk = new Dictionary<string, CharacterStats>();	/// Map<String, CharacterStats>
		public Dictionary<string, CharacterStats> def = new Dictionary<string, CharacterStats>();	/// Map<String, CharacterStats>
	}
}
