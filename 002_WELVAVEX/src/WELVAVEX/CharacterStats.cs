namespace WELVAVEX
{
	/// <summary>
	/// One fighter's totals at the end of a PvP battle.
	/// </summary>
	public class CharacterStats
	{
		public int charGrp;
		public int level;
		public int grade;
		public int itemAdvance;
		public Costume costume = new Costume();
		public int hp;
		public int maxHp;
		public int attack;
		public int damage;
		public int heal;
	}
}
