/// <summary>
/// Numbers equipment parts 1 to 6 with PART_MAX equal to the last, the same values as PART_TYPE.
/// </summary>
public struct CONST_POPUP_GUIDE
{
	public struct PART
	{
		public const int PART_WEAPON		= 0x00000001;
		public const int PART_HELMET		= 0x00000002;
		public const int PART_ARMOR			= 0x00000003;
		public const int PART_EARRING		= 0x00000004;
		public const int PART_NECKLACE		= 0x00000005;
		public const int PART_BRACELET		= 0x00000006;

		public const int PART_MAX			= 0x00000006;
	}

}
