/*
 * Picks allied players and then spawned units that are alive, pass the optional attribute and
 * exclude-self filters, and stand in a position allowed by a bit mask. It orders them from lowest
 * to highest MP ratio and keeps at most TargetCount. TargetValue[0] is the position mask,
 * TargetValue[1] equal to 1 excludes the seeker, and an optional TargetValue[2] is the required
 * attribute index.
 */
using System.Collections.Generic;
using System.Linq;

public class TARGET_COLUMN_FRIEND_MP : TargetBase
{
    public TARGET_COLUMN_FRIEND_MP()
        : base() { }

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
            // A null OtherTeam returns null even though only OurTeam is searched, so callers must
            // handle both null and an empty array.
            return null;
        }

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
                // TargetValue needs at least two entries, because TargetValue[1] is parsed
                // whenever the attribute filter has not already skipped the unit.
                continue;
            }

            //타겟팅 포지션 조정
            cnttemp = 1;
            // Turns PositionType into a single bit by shifting 1 left PositionType-1 times: type 3
            // gives 4, and types of 1 or less give 1. With mask 5 (binary 101), types 1 and 3
            // pass.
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

        //MP 비율이 낮은 순으로 정렬한다.
        for (int i = 0; i < ret.Count; ++i)
        {
            // Each inner pass moves any smaller ratio to index i, so index i ends up holding the
            // minimum of the rest: ratios 0.8, 0.5, 0.2 become 0.5, 0.8, 0.2 and then 0.2, 0.5,
            // 0.8.
            for (int j = i + 1; j < ret.Count; ++j)
            {
                //포만치 나누어서 비교
                if ((ret[i].GetLDPawnStat().MP / ret[i].GetLDPawnStat().GetMaxMP() > ret[j].GetLDPawnStat().MP / ret[j].GetLDPawnStat().GetMaxMP()))
                {
                    LDPlayerController k = ret[j];
                    ret.RemoveAt(j);
                    ret.Insert(i, k);
                }
            }
        }

        // Because the list is sorted, the cut keeps the allies with the lowest MP ratios.
        if (ret.Count > TargetCount)
        {
            ret.RemoveRange(TargetCount, ret.Count - TargetCount);
        }

        return ret.ToArray();

    }
}
