/*
 * Fills one opponent row in a PvP list. Each Set overload writes the icon, level, nickname and
 * battle power from either a single-PvP or a multi-PvP member. They differ in the rating shown:
 * single mode reads a fixed table value for the slot, while multi mode computes it from the
 * player's and opponent's points.
 */
using WELVAVEX;
using TextInterpretor;
using UnityEngine;

public class PVPListGroup : MonoBehaviour
{
    public UISprite accountIcon;
    public UILabel accountLevelLabel;
    public UILabel nameLabel;
    public UILabel teamStrength;
    public UILabel ratingLabel;
    [HideInInspector]
    public EFPvPBattleList.Member member;

    public void Set(EFPvPBattleList.Member member, int SlotIndex)
    {
        this.member = member;
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accountIcon, this.accountIcon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
        this.accountLevelLabel.text = member.level.ToString();
        this.nameLabel.text = member.nick;
        this.teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1", false), new object[] { member.teamBP.ToString() });
        // SlotIndex is zero-based, so slot 0 reads PVP_ATTACK_WIN_RATING_SLOT1.
        this.ratingLabel.text = "+" + TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT" + (SlotIndex + 1)).Value + TableManager.ParseUICode("PVP_UI_26", true);
    }

    /// <summary>
    /// Unlike the single-PvP overload, this one does not store the member in the member field.
    /// </summary>
    public void Set(EFMultiPvPBattleList.Ack.Member member, int SlotIndex)
    {
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accountIcon, this.accountIcon.transform.parent.FindChild("Background").GetComponent<UISprite>(), member.delegatee);
        this.accountLevelLabel.text = member.level.ToString();
        this.nameLabel.text = member.nick;
        this.teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1", false), new object[] { member.teamBP.ToString() });
        this.ratingLabel.text = "+" + Util.GetTeamPVPRatingPoint(Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points, member.points) + TableManager.ParseUICode("PVP_UI_26", true);
    }
}
