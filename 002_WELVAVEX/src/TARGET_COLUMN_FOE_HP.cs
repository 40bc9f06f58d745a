/*
 * Picks enemy targets with the same row bitmask filter and fallback rows as the column search. The
 * result is always sorted with SortByLOWHP and then cut to TargetCount.
 */
using System.Collections.Generic;

public class TARGET_COLUMN_FOE_HP : TargetBase {

	public TARGET_COLUMN_FOE_HP()
	{
		
	}
	
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] plist = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> retPlayerList = new List<LDPlayerController>();
		
		// TargetValue[0] is parsed as the row mask: 1, 2 and 4 stand for rows 1 to 3.
		int iFlag = 0, iTempFlag = int.Parse(TargetValue[0]);
		
		if (null != plist)
		{
			for (int i = 0; i < plist.Length; i++)
			{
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
			// If no candidate matches, row 1 falls back to 2, row 2 to 1 and row 4 to 2, and any
			// other mask goes to every row. If that still finds nothing, every row is searched.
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
		
		// Sorting comes before trimming, so the order SortByLOWHP gives decides which candidates
		// survive the TargetCount cut.
		retPlayerList.Sort(SortByLOWHP);

		if (retPlayerList.Count > TargetCount)
			retPlayerList.RemoveRange(TargetCount, retPlayerList.Count - TargetCount);
		
		return retPlayerList.ToArray();
	}
}
