using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// An owned character. items are keyed by equipment part, jewels by slot, active and passive
	/// skills by skill index.
	/// </summary>
	public class Character
	{
		public int charGrp;
		public int grade;
		public int level;
		public long exp;
		public int soulStone;
		public int itemAdvance;
		public Costume costume = new Costume();
		public Spirit spirit = new Spirit();
		public Dictionary<string, Equip> items = new Dictionary<string, Equip>();
		public Dictionary<string, Jewel> jewels = new Dictionary<string, Jewel>();
		public Dictionary<string, Skill> active = new Dictionary<string, Skill>();
		public Dictionary<string, Skill> passive = new Dictionary<string, Skill>();

		public class Equip
		{
			public int grade;
			public int level;
		}

		public class Skill
		{
			public int level;
		}
	}
}
