/*
 * Gathers allied players and then spawned units, optionally excluding the seeker or units of
 * another attribute. It orders them from nearest to farthest from the seeker by insertion and
 * keeps at most TargetCount. No HP or null-stat check is made on these units.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TARGET_NEAR_FRIEND : TargetBase
{
    public TARGET_NEAR_FRIEND()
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

        List<LDPlayerController> ret = new List<LDPlayerController>();

        for (int i = 0; i < OurTeam.PlayerList.Count; i++)
        {
            // With an empty TargetValue nothing is skipped. TargetValue[0] equal to "1" skips the
            // seeker itself, and a second entry is the attribute index a unit must have.
            if (TargetValue.Count >0 && ((TargetValue[0] == "1" && OurTeam.PlayerList[i] == Seeker) || (TargetValue.Count >1 && (int.Parse(TargetValue[1]) != OurTeam.PlayerList[i].GetLDPawnStat().AttributeIndex))))
            {
                continue;
            }

            //거리가 가까운 순서로 삽입
            bool cnt = false;
            for (int j = 0; j < ret.Count; j++)
            {
                Vector3 old = Seeker.GetPawnTransform().position - ret[j].GetPawnTransform().position;
                // Inserts before the first kept unit that is farther away, so the list stays
                // sorted by distance and ties keep scan order: distances 4, 1, 4 give [4], then
                // [1, 4], then [1, 4, 4].
                if (old.magnitude > (Seeker.GetPawnTransform().position - OurTeam.PlayerList[i].GetPawnTransform().position).magnitude)
                {
                    cnt = true;
                    ret.Insert(j, OurTeam.PlayerList[i]);
                    break;
                }
            }

            if (!cnt)
            {
                ret.Add(OurTeam.PlayerList[i]);
            }
        }

        // Spawned units are merged into the same sorted list under the same rules, so they
        // interleave with players by distance.
        for (int i = 0; i < OurTeam.SpawnedList.Count; i++)
        {
            if (TargetValue.Count > 0 && ((TargetValue[0] == "1" && OurTeam.SpawnedList[i] == Seeker) || (TargetValue.Count > 1 && (int.Parse(TargetValue[1]) != OurTeam.SpawnedList[i].GetLDPawnStat().AttributeIndex))))
            {
                continue;
            }

            //거리가 가까운 순서로 삽입
            bool cnt = false;
            for (int j = 0; j < ret.Count; j++)
            {
                Vector3 old = Seeker.GetPawnTransform().position - ret[j].GetPawnTransform().position;
                if (old.magnitude > (Seeker.GetPawnTransform().position - OurTeam.SpawnedList[i].GetPawnTransform().position).magnitude)
                {
                    cnt = true;
                    ret.Insert(j, OurTeam.SpawnedList[i]);
                    break;
                }
            }

            if (!cnt)
            {
                ret.Add(OurTeam.SpawnedList[i]);
            }
        }

        // TargetCount 1 leaves only the nearest ally, which can be the seeker itself at distance
        // zero unless TargetValue[0] is "1".
        if (ret.Count > TargetCount)
        {
            ret.RemoveRange(TargetCount, ret.Count - TargetCount);
        }

        return ret.ToArray();

    }
}
