using System;
using System.Collections.Generic;
using System.Linq;

public class TARGET_RANDOM_FRIEND : TargetBase
{
    public TARGET_RANDOM_FRIEND() :
        base() { }

    /// <summary>
    /// Picks living allies in the TargetValue[0] column mask in shuffled order, up to TargetCount.
    /// </summary>
    public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
    {
        /// <summary>
        /// 타겟을 찾는다.
        /// </summary>
        /// <param name="Seeker">타겟을 찾는 플레이어(유저 또는 몬스터)</param>
        /// <param name="OurTeam">Seeker와 같은 팀 리스트</param>
        /// <param name="OtherTeam">Seeker와 다른 팀 리스트</param>
        /// <returns>찾은 타겟 목록</returns>

        if (OtherTeam == null)
        {
            return null;
        }

        // TargetValue[1] is always parsed, so at least two integer values are required.
        List<LDPlayerController> ret = new List<LDPlayerController>();
        int cnttemp = 0;

        for (int i = 0; i < OurTeam.PlayerList.Count; i++) //우리편 리스트.
        {
            if (OurTeam.PlayerList[i].GetLDPawnStat() == null || OurTeam.PlayerList[i].GetLDPawnStat().HP <= 0)
            {
                continue;
            }

            // 타겟 특정 값인 유닛은 스킬발동 취소
            if ((TargetValue.Count > 2 && int.Parse(TargetValue[2]) != OurTeam.PlayerList[i].GetLDPawnStat().AttributeIndex) || (int.Parse(TargetValue[1]) == 1 && OurTeam.PlayerList[i] == Seeker))
            {
                continue;
            }

            //타겟팅 포지션 조정
            cnttemp = 1;
            // PositionType n maps to bit 1 << (n-1), for example 2 gives 2.
            for (int j = 1; j < OurTeam.PlayerList[i].GetLDPawnStat().PositionType; j++)
            {
                cnttemp = cnttemp << 1;
            }

            //타겟팅 포지션이 맞다.
            if ((cnttemp & int.Parse(TargetValue[0])) == cnttemp)
            {
                ret.Add(OurTeam.PlayerList[i]);
            }
        }

        // Spawned allies use the same filters and are added after the players.
        for (int i = 0; i < OurTeam.SpawnedList.Count; i++) //우리편 리스트.
        {
            if (OurTeam.SpawnedList[i].GetLDPawnStat() == null || OurTeam.SpawnedList[i].GetLDPawnStat().HP <= 0)
            {
                continue;
            }

            // 타겟 특정 값인 유닛은 스킬발동 취소
            if ((TargetValue.Count > 2 && int.Parse(TargetValue[2]) != OurTeam.SpawnedList[i].GetLDPawnStat().AttributeIndex) || (int.Parse(TargetValue[1]) == 1 && OurTeam.SpawnedList[i] == Seeker))
            {
                continue;
            }

            //타겟팅 포지션 조정
            cnttemp = 1;
            for (int j = 1; j < OurTeam.SpawnedList[i].GetLDPawnStat().PositionType; j++)
            {
                cnttemp = cnttemp << 1;
            }

            //타겟팅 포지션이 맞다.
            if ((cnttemp & int.Parse(TargetValue[0])) == cnttemp)
            {
                ret.Add(OurTeam.SpawnedList[i]);
            }
        }

		// Each element gets one random key, and the list is ordered by those keys.
		ret = ret.OrderBy(x => rnd.Next()).ToList();

        if (ret.Count > TargetCount)
        {
            ret.RemoveRange(TargetCount, ret.Count - TargetCount);
        }

        return ret.ToArray();

    }
}
