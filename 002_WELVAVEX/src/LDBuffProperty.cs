using System.Collections.Generic;
using RowDataContainer;
using UnityEngine;

public class LDBuffProperty : BuffProperty
{
    public long BuffID;         //버프 ID
    public int Level;           //버프 등급 (유니크)
    public int BuffIFF;         //버프 타입
    /// <summary>
    /// Also serves as the tick interval in seconds; zero or less means the effect is applied once.
    /// </summary>
    public float BuffCode;      //버프 코드    -> 도트, 슬로우 등에 나누어지며 그에 따라 세부조정 불가능
    public float Buff_Constant; //버프 계수
    public string BuffName;     //버프 명
    public string BuffIcon;     //버프 아이콘

    public string Parameter;      //버프 효과
    /// <summary>
    /// Zero or less is treated as permanent by the affectors.
    /// </summary>
    public float Duration;                  //버프 지속 시간
    public string BuffEffect;   // 버프 효과 이펙트
    public int Cancelable;      //슬로우, 도트, 마비 등의 디버프 버프를 해제 할 수 있는 상태인지
    public int Resistable;      // 홀드 넉다운 레지스트를 적용받는지 여부

    public float UseProbabillity;            //확률 (0.0)

    public List<float> Values = new List<float>();

    public int IE_Identity;                         // 동일 이름 버프 중첩 설정값

    public LDBuffProperty()
    {

    }

    public LDBuffProperty(long lBuffID, int iLevel)
    {
        //유니크ID             
        BuffID = lBuffID;
        //버프 등급
        Level = iLevel;

        // Expects two table rows whose Buff_Level values bracket Level; pairs[0] and pairs[1] are
        // indexed without a count check.
        var pairs = TableManager.GetBuff(BuffID, Level);

        BuffIFF = pairs[0].Buff_IFF;
        BuffCode = pairs[0].Buff_Code;
        BuffName = pairs[0].Buff_Name;
        BuffIcon = pairs[0].Icon;

        Parameter = pairs[0].Parameter;

        float current = 0.0f;
        // Equal row levels would divide by zero, so the upper row is used in full.
        if (pairs[0].Buff_Level == pairs[1].Buff_Level)
        {
            current = 1.0f;
        }
        else
        {
            // Fraction between the two rows: levels 1 and 11 with Level 6 give 0.5.
            current = (float)(Level - pairs[0].Buff_Level) / (float)(pairs[1].Buff_Level - pairs[0].Buff_Level);
        }

        if (pairs[0].Value != null && pairs[1].Value != null)
        {
            // Lists of unequal length are padded from whichever row has the extra entries; [10,20]
            // and [30] give [20,20] at 0.5.
            for (int i = 0; i < pairs[0].Value.Length || i < pairs[1].Value.Length; ++i)
            {
                float fValue = 0.0f;
                if (pairs[0].Value.Length > i && pairs[1].Value.Length > i)
                {
                    fValue = Mathf.Lerp(pairs[0].Value[i], pairs[1].Value[i], current);
                }
                else if (pairs[0].Value.Length <= i && pairs[1].Value.Length > i)
                {
                    fValue = pairs[1].Value[i];
                }
                else if (pairs[0].Value.Length > i && pairs[1].Value.Length <= i)
                {
                    fValue = pairs[0].Value[i];
                }
                Values.Add(fValue);
            }
        }

        // Only the constant and the duration are interpolated; the other fields are taken from the
        // lower row.
        Buff_Constant = Mathf.Lerp(pairs[0].Buff_Constant, pairs[1].Buff_Constant, current);
        Duration = Mathf.Lerp(pairs[0].Duration, pairs[1].Duration, current);

        BuffEffect = pairs[0].BuffEffect;

        Cancelable = pairs[0].Cancelable;
        Resistable = pairs[0].Resistable;
        UseProbabillity = pairs[0].UseProbability;

        IE_Identity = pairs[0].IE_Identity;
    }
}
