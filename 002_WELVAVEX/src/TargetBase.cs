/*
 * Holds the shared pieces of target selection: the maximum count, the string parameters that
 * subclasses parse, one random generator, and the seeker and buff parameter read by the comparers.
 * FindTarget here returns every foe with stats and HP above zero, players before spawned units;
 * subclasses start from that list or scan allies themselves. The comparers are used with List.Sort
 * and cover default ordering by priority, attribute and distance, HP ratio, matching buff, and
 * random variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 상대편 팀에서 살아있는 대상을 선택.
/// </summary>
public class TargetBase
{
    /// <summary>
    /// Static, so every targeting object draws from this one generator.
    /// </summary>
    public static System.Random rnd = new System.Random();
    /// <summary>
    /// Upper bound on returned targets; subclasses remove anything past this index after sorting.
    /// </summary>
    public int TargetCount = 1;
    public List<string> TargetValue = new List<string>();
    /// <summary>
    /// Set by FindTarget and read by SortByDefault, so that comparer needs FindTarget to have run
    /// on this instance first.
    /// </summary>
    protected LDPlayerController kSeeker;
    /// <summary>
    /// Only SortByState reads this; TARGET_NEARCOLUMN_FOE sets it from TargetValue[2].
    /// </summary>
    protected string CheckParameter = string.Empty;

	public TargetBase() { }

    public virtual void Init()
    {
    }

    public virtual LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
    {
        /// <summary>
        /// 타겟을 찾는다.
        /// </summary>
        /// <param name="Seeker">타겟을 찾는 플레이어(유저 또는 몬스터)</param>
        /// <param name="OurTeam">Seeker와 같은 팀 리스트</param>
        /// <param name="OtherTeam">Seeker와 다른 팀 리스트</param>
        /// <returns>찾은 타겟 목록</returns>
        if (OtherTeam == null){
            // A null OtherTeam gives null, not an empty array, and leaves kSeeker as it was.
            return null;
        }

        kSeeker = Seeker;

        List<LDPlayerController> ret = new List<LDPlayerController>();

        for (int i = 0; i < OtherTeam.PlayerList.Count; i++)
        {
            if (OtherTeam.PlayerList[i].GetLDPawnStat() == null || OtherTeam.PlayerList[i].GetLDPawnStat().HP <= 0){
                continue;
            }

            ret.Add(OtherTeam.PlayerList[i]);
        }
		for (int i = 0; i < OtherTeam.SpawnedList.Count; i++)
        {
            if (OtherTeam.SpawnedList[i].GetLDPawnStat() == null || OtherTeam.SpawnedList[i].GetLDPawnStat().HP <= 0){
                continue;
            }

            ret.Add(OtherTeam.SpawnedList[i]);
        }
        return ret.ToArray();
    }

    /// <summary>
    /// Orders lower Target_Priority first, then the target whose attribute value against the
    /// seeker's attribute is higher, then the one nearer the seeker. For example, priorities 1 and
    /// 2 put the 1 first without looking at attribute or distance.
    /// </summary>
    public int SortByDefault(LDPlayerController a, LDPlayerController b)
    {
        if (a == b){
            return 0;
        }

        if (a.GetLDPawnStat().Target_Priority < b.GetLDPawnStat().Target_Priority){
            return -1;
        }
        else if (a.GetLDPawnStat().Target_Priority > b.GetLDPawnStat().Target_Priority){
            return 1;
        }

        if (TableManager.GetAttributeValue(kSeeker.GetLDPawnStat().AttributeIndex, a.GetLDPawnStat().AttributeIndex) > 
            TableManager.GetAttributeValue(kSeeker.GetLDPawnStat().AttributeIndex,b.GetLDPawnStat().AttributeIndex)){
            return -1;
        }
        else if (TableManager.GetAttributeValue(kSeeker.GetLDPawnStat().AttributeIndex, a.GetLDPawnStat().AttributeIndex) <
            TableManager.GetAttributeValue(kSeeker.GetLDPawnStat().AttributeIndex, b.GetLDPawnStat().AttributeIndex)){
            return 1;
        }

        Vector3 old = (kSeeker.GetPawnPosition() - a.GetPawnPosition());
        if (old.magnitude < (kSeeker.GetPawnPosition() - b.GetPawnPosition()).magnitude)
        {
            return -1;
        }

        // Reached when a is not nearer, including equal distance, so b is placed first.
        return 1;
    }

    /// <summary>
    /// Lower HP-to-max ratio comes first, and SortByDefault breaks ties.
    /// </summary>
    public int SortByLOWHP(LDPlayerController a, LDPlayerController b){
        if ((a.GetLDPawnStat().HP / a.GetLDPawnStat().GetMaxHP()) < (b.GetLDPawnStat().HP / b.GetLDPawnStat().GetMaxHP())){
            return -1;
        }
        else if ((a.GetLDPawnStat().HP / a.GetLDPawnStat().GetMaxHP()) > (b.GetLDPawnStat().HP / b.GetLDPawnStat().GetMaxHP())){
            return 1;
        }

        return SortByDefault(a, b);
    }

    public int SortByState(LDPlayerController a, LDPlayerController b)
    {
        if (a == b){
            return 0;
        }

        bool IsIDsame = false;
        bool IsIDsameTwo = false;
        // The break leaves only the inner loop, but the flag stays true, so one matching stat buff
        // in any set marks the unit.
        foreach (AffectorSet el1 in a.affectorController.GetAffectorSetsToArray())
        {
            foreach (Affector el in el1.GetAffectorsToArray())
            {
                LDAffector_StatBuff e = el as LDAffector_StatBuff;
                if (e != null && e.kProperty.Parameter == CheckParameter)
                {
                    IsIDsame = true;
                    break;
                }
            }
        }

        foreach (AffectorSet el1 in b.affectorController.GetAffectorSetsToArray())
        {
            foreach (Affector el in el1.GetAffectorsToArray())
            {
                LDAffector_StatBuff e = el as LDAffector_StatBuff;
                if (e != null && e.kProperty.Parameter == CheckParameter)
                {
                    IsIDsameTwo = true;
                    break;
                }
            }
        }

        // A unit carrying the buff named by CheckParameter sorts before one without it; when both
        // or neither carry it, SortByDefault decides.
        if (IsIDsame && !IsIDsameTwo){
            return -1;
        }
        else if (!IsIDsame && IsIDsameTwo){
            return 1;
        }

        return SortByDefault(a, b);
    }

    public int SortByRandom(LDPlayerController a, LDPlayerController b)
    {
        // Each comparison draws a fresh random value, mapping 1 to a first, 2 to b first, and
        // anything else to a tie.
        switch (Util.GetRandomValue(0, 3))
        {
            case 1:
                return -1;
            case 2:
                return 1;
            default:
                return 0;
        }
    }

    public int SortByStateASRandom(LDPlayerController a, LDPlayerController b)
    {
        // Checks a before b. If a has a stat buff whose Parameter equals TargetValue[1], it sorts
        // first at once; otherwise a matching buff on b puts b first, and with neither the order
        // is random.
        foreach (AffectorSet el1 in a.affectorController.GetAffectorSetsToArray())
        {
            foreach (Affector el in el1.GetAffectorsToArray())
            {
                LDAffector_StatBuff e = el as LDAffector_StatBuff;
                if (e != null && e.kProperty.Parameter == TargetValue[1])
                {
                    return -1;
                }
            }
        }

        foreach (AffectorSet el1 in b.affectorController.GetAffectorSetsToArray())
        {
            foreach (Affector el in el1.GetAffectorsToArray())
            {
                LDAffector_StatBuff e = el as LDAffector_StatBuff;
                if (e != null && e.kProperty.Parameter == TargetValue[1])
                {
                    return 1;
                }
            }
        }

        return SortByRandom(a, b);
    }
}
