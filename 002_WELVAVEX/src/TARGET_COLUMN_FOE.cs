/*
 * Picks enemy targets by position row. The base candidate list is filtered with a row bitmask
 * taken from TargetValue[0], with a fallback to other rows when no candidate matches. It is then
 * sorted by state or by default and cut to TargetCount.
 */
using System.Collections.Generic;

public class TARGET_COLUMN_FOE : TargetBase {

	public TARGET_COLUMN_FOE()
	{

	}
	
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] plist = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> retPlayerList = new List<LDPlayerController>();
		
		// The mask uses bit 1 for PositionType 1, bit 2 for PositionType 2 and bit 4 for
		// PositionType 3. For example, mask 3 keeps rows 1 and 2, and 7 keeps all three.
		int iFlag = 0, iTempFlag = int.Parse(TargetValue[0]);
		
		if (null != plist)
		{
			for (int i = 0; i < plist.Length; i++)
			{
				// Shifting 1 left PositionType-1 times gives row 3 the value 4. A PositionType of
				// 1 or less leaves the flag at 1.
				iFlag = 1;
				
				for (int k = 1; k < plist[i].GetLDPawnStat().PositionType; k++)
				{
					iFlag = iFlag << 1;
				}
				
				if ((iFlag & iTempFlag) == iFlag)
				{
					retPlayerList.Add(plist[i]);
				}
			}
		}

		// 검색범위 예외처리 공격범위가 없을 때 남아있는 행이 있으면 그 쪽으로 검색
		if (retPlayerList.Count <= 0 && null != plist && int.Parse(TargetValue[0]) != 7)
		{
			int iTemp = iTempFlag;
			// Fallback rows: mask 1 tries 2, mask 2 tries 1, mask 4 tries 2, and any other mask
			// tries 7, meaning every row.
			switch(iTemp)
			{
			case 1:
				iTemp = 2;
				break;
			case 2:
				iTemp = 1;
				break;
			case 4:
				iTemp = 2;
				break;
			default:
				iTemp = 7;
				break;
			}
			for (int i = 0; i < plist.Length; i++)
			{
				iFlag = 1;
				
				for (int k = 1; k < plist[i].GetLDPawnStat().PositionType; k++)
				{
					iFlag = iFlag << 1;
				}
				
				if ((iFlag & iTemp) == iFlag)
				{
					retPlayerList.Add(plist[i]);
				}
			}

			// 그 다음행도 없다면 살아있는 놈 아무나
			if (retPlayerList.Count <= 0 && iTemp != 7)
			{
				// The last resort takes any candidate in rows 1 to 3.
				iTemp = 7;
				for (int i = 0; i < plist.Length; i++)
				{
					iFlag = 1;
					
					for (int k = 1; k < plist[i].GetLDPawnStat().PositionType; k++)
					{
						iFlag = iFlag << 1;
					}
					
					if ((iFlag & iTemp) == iFlag)
					{
						retPlayerList.Add(plist[i]);
					}
				}
			}
		}

		CheckParameter = string.Empty;
		// A non-empty second TargetValue entry selects SortByState. Otherwise the default order is
		// used.
		if (TargetValue.Count > 1)
			CheckParameter = TargetValue[1];
		
		if (CheckParameter != string.Empty)
			retPlayerList.Sort(SortByState);
		else
			retPlayerList.Sort(SortByDefault);
		
		// Keeps the first TargetCount candidates after sorting and drops the rest.
		if (retPlayerList.Count > TargetCount)
			retPlayerList.RemoveRange(TargetCount, retPlayerList.Count -  TargetCount);
		
		return retPlayerList.ToArray();
	}
}
