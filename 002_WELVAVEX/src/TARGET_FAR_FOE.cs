/*
 * Takes the living foes from the base scan, orders them from farthest to nearest the seeker by
 * insertion, and keeps at most TargetCount; with no foe list the result is an empty array.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TARGET_FAR_FOE : TargetBase
{
    public TARGET_FAR_FOE()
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

        LDPlayerController[] first = base.FindTarget(Seeker, OurTeam, OtherTeam);

        List<LDPlayerController> ret = new List<LDPlayerController>();

        if (first != null)
        {
            for (int i = 0; i < first.Length; i++)
            {
                bool cnt = false;
                for (int j = 0; j < ret.Count; j++)
                {
                    Vector3 old = Seeker.GetPawnTransform().position - ret[j].GetPawnTransform().position;
                    // A candidate goes before the first kept unit that is nearer than it, so equal
                    // distances keep scan order: distances 3, 7, 5 build [3], then [7, 3], then
                    // [7, 5, 3].
                    if (old.magnitude < (Seeker.GetPawnTransform().position - first[i].GetPawnTransform().position).magnitude)
                    {
                        cnt = true;
                        ret.Insert(j, first[i]);
                        break;
                    }
                }

                if (!cnt)
                {
                    ret.Add(first[i]);
                }
            }
        }

        // With TargetCount 2, that example keeps the two farthest, 7 and 5.
        if (ret.Count > TargetCount)
        {
            ret.RemoveRange(TargetCount, ret.Count - TargetCount);
        }

        return ret.ToArray();
    }
}
