/*
 * Chooses living foes by position column. It collects the distinct position bits present among
 * them, sorts these from highest to lowest, and drops a run of them set by TargetValue[0] and
 * TargetValue[1]. It keeps the foes standing in the remaining columns, then sorts them by buff
 * state or by default priority and truncates to TargetCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TARGET_NEARCOLUMN_FOE : TargetBase
{
    public TARGET_NEARCOLUMN_FOE() :
        base() { }

	public int SortByNearPosition(int a, int b)
	{
		if (a > b)
			return -1;
		else if (a < b)
			return 1;
		return 0;
	}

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

        int startColumn = int.Parse(TargetValue[0]);
		List<int> tempColumns = new List<int>();

        if (first != null)
        {
            for (int i = 0; i < first.Length; i++)
            {
                cnttemp = 1;
                for (int j = 1; j < first[i].GetLDPawnStat().PositionType; j++)
                {
                    cnttemp = cnttemp << 1;
                }

				if (!tempColumns.Contains(cnttemp))
				tempColumns.Add(cnttemp);
            }

			tempColumns.Sort(SortByNearPosition);

			int removeColumn = int.Parse(TargetValue[1]);
			// Removes TargetValue[1] entries starting at index TargetValue[0]-1, but only when
			// enough exist: columns [4, 2, 1] with values 1 and 1 leave [2, 1], so foes in
			// position bits 2 and 1 are kept.
			if (tempColumns.Count >= startColumn - 1 + removeColumn)
				tempColumns.RemoveRange(startColumn - 1, removeColumn);

			for (int i = 0; i < first.Length; i++)
			{
				//firstlist에 type가져오기
				cnttemp = 1;
				for (int j = 1; j < first[i].GetLDPawnStat().PositionType; j++)
				{
					cnttemp = cnttemp << 1;
				}

				//원하는 열에 type 찾는다.
				for (int k = 0; k < tempColumns.Count; k++)
				{
					// Both values are single bits, so this matches only an equal column, and each
					// foe is added at most once.
					if ((cnttemp & tempColumns[k]) == cnttemp)
						ret.Add(first[i]);
				}
			}
        }

        // SortByState reads this field, so it is reset on every call before TargetValue[2] may set
        // it.
        CheckParameter = string.Empty;

        if (TargetValue.Count > 2)
            CheckParameter = TargetValue[2];

        if (CheckParameter != string.Empty)
        {
            ret.Sort(this.SortByState);
        }
        else
        {
            ret.Sort(this.SortByDefault);
        }

        if (ret.Count > TargetCount)
        {
            ret.RemoveRange(TargetCount, ret.Count - TargetCount);
        }

        return ret.ToArray();
    }
}
