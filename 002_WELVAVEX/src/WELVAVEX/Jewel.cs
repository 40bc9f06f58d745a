namespace WELVAVEX
{
	public class Jewel
	{
		public long gid;
		public long idx;
		public int level;
		public long exp;
		public int superGrade;
	}
}
