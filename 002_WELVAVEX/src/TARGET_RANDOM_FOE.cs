/*
 * Picks random living foes in the columns allowed by a position bit mask in TargetValue[0],
 * falling back to other columns when no foe stands there. When a second value is given, buff
 * holders are ordered first and the rest randomly; otherwise the candidates are shuffled in place.
 * The list is then cut to TargetCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TARGET_RANDOM_FOE : TargetBase
{
    public TARGET_RANDOM_FOE() :
        base() { }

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
        int cnttemp = 0;

        // TargetValue[0] is parsed before the null check, so it is required even when there are no
        // foes.
        int targettemp = int.Parse(TargetValue[0]);

        if (first != null)
        {
            for (int i = 0; i < first.Length; i++)
            {
                cnttemp = 1;
                for (int j = 1; j < first[i].GetLDPawnStat().PositionType; j++)
                {
                    cnttemp = cnttemp << 1;
                }

                //원하는 열에 type 찾는다.
                if ((cnttemp & targettemp) == cnttemp)
                {
                    ret.Add(first[i]);
                }
            }
        }

        //Original previous Column Value
        if (ret.Count <= 0 && first != null && int.Parse(TargetValue[0]) != 7)
        {
            // Runs only when the mask found no one and is not 7, which covers position bits 1, 2
            // and 4. Masks 1 and 4 fall back to 2, mask 2 falls back to 1, and any other mask
            // falls back to 7.
            int tempColumn = targettemp;
            switch (tempColumn)
            {
                case 1:
                    tempColumn = 2;
                    break;
                case 2:
                    tempColumn = 1;
                    break;
                case 4:
                    tempColumn = 2;
                    break;
                default:
                    tempColumn = 7;
                    break;
            }

            for (int i = 0; i < first.Length; i++)
            {
                cnttemp = 1;
                for (int j = 1; j < first[i].GetLDPawnStat().PositionType; j++)
                {
                    cnttemp = cnttemp << 1;
                }

                //원하는 열에 type 찾는다.
                if ((cnttemp & tempColumn) == cnttemp)
                {
                    ret.Add(first[i]);
                }
            }

            //Method 2 CHG Column Value
            if (ret.Count <= 0 && tempColumn != 7)
            {
                // If the first fallback also found nobody, a last try uses 7; with mask 4, column
                // 2 is tried first and then all three.
                tempColumn = 7;

                for (int i = 0; i < first.Length; i++)
                {
                    cnttemp = 1;
                    for (int j = 1; j < first[i].GetLDPawnStat().PositionType; j++)
                    {
                        cnttemp = cnttemp << 1;
                    }

                    //원하는 열에 type 찾는다.
                    if ((cnttemp & tempColumn) == cnttemp)
                    {
                        ret.Add(first[i]);
                    }
                }
            }
        }

        // Random State 포함 옵션
        if (TargetValue.Count > 1)
        {
            // SortByStateASRandom matches buffs against TargetValue[1] and otherwise returns a
            // random comparison.
            ret.Sort(this.SortByStateASRandom);
        }
        else
        { 
			// Shuffles the candidates in place.
			for (int i = ret.Count - 1; i > 0; i--)
            {
                // k is drawn from 0 to i inclusive, so an element may stay in place, as in the
                // usual Fisher–Yates step.
                int k = rnd.Next(0, i + 1);
                LDPlayerController t = ret[i];
                ret[i] = ret[k];
                ret[k] = t;
            }
        }

        if (ret.Count > TargetCount)
        {
            ret.RemoveRange(TargetCount, ret.Count - TargetCount);
        }

        return ret.ToArray();
    }
}
