/*
 * Picks allies from the seeker's own team, scanning PlayerList and then SpawnedList with the same
 * filters. Entries are skipped when their stat is missing, their HP is zero or less, their
 * attribute differs from an optional TargetValue[2], or they are the seeker while TargetValue[1]
 * is 1. Survivors must match the TargetValue[0] row bitmask.
 */
using System.Collections.Generic;

public class TARGET_COLUMN_FRIEND : TargetBase {

	public TARGET_COLUMN_FRIEND()
	{

	}
	
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		List<LDPlayerController> retPlayerList = new List<LDPlayerController>();
		
		int iFlag = 0;
		
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			if (OurTeam.PlayerList[i].GetLDPawnStat() == null)
				continue;
			
			// 죽었으면 검색 제외
			if (OurTeam.PlayerList[i].GetLDPawnStat().HP <= 0.0f)
				continue;
			
			// 속성 체크
			if (TargetValue.Count > 2 && int.Parse(TargetValue[2]) != OurTeam.PlayerList[i].GetLDPawnStat().AttributeIndex)
				continue;
			
			// 시전자는 제외
			if (int.Parse(TargetValue[1]) == 1 && OurTeam.PlayerList[i] == Seeker)
				continue;
			
			// Row flag as in the column searches: PositionType 1, 2 and 3 give 1, 2 and 4.
			iFlag = 1;
			
			for (int k = 1; k < OurTeam.PlayerList[i].GetLDPawnStat().PositionType; k++)
			{
				iFlag = iFlag << 1;
			}
			
			if ((iFlag & int.Parse(TargetValue[0])) == iFlag)
			{
				retPlayerList.Add(OurTeam.PlayerList[i]);
			}
		}
		
		for (int i = 0; i < OurTeam.SpawnedList.Count; i++)
		{
			if (OurTeam.SpawnedList[i].GetLDPawnStat() == null)
				continue;
			
			// 죽었으면 검색 제외
			if (OurTeam.SpawnedList[i].GetLDPawnStat().HP <= 0.0f)
				continue;
			
			// 속성 체크
			if (TargetValue.Count > 2 && int.Parse(TargetValue[2]) != OurTeam.SpawnedList[i].GetLDPawnStat().AttributeIndex)
				continue;
			
			// 시전자는 제외
			if (int.Parse(TargetValue[1]) == 1 && OurTeam.SpawnedList[i] == Seeker)
				continue;
			
			iFlag = 1;
			
			for (int k = 1; k < OurTeam.SpawnedList[i].GetLDPawnStat().PositionType; k++)
			{
				iFlag = iFlag << 1;
			}
			
			if ((iFlag & int.Parse(TargetValue[0])) == iFlag)
			{
				retPlayerList.Add(OurTeam.SpawnedList[i]);
			}
		}
		
		// There is no fallback and no sort, so trimming keeps the first TargetCount entries in
		// list order, with players ahead of spawned units.
		if (retPlayerList.Count > TargetCount)
			retPlayerList.RemoveRange(TargetCount, retPlayerList.Count - TargetCount);
		
		return retPlayerList.ToArray();
	}
}
