/*
 * Shows one member row of a ruins section: account icon, rank, nickname, best point value and
 * level, plus a visit button that opens that user's summary panel.
 */
using UnityEngine;
using SeltelinUnityLib;

public class MainMemberListItem : BaseUIObject
{
    public UILabel      kRankMajorLabel;
    public UILabel      kRankMinorLabel;
    public UILabel      kPortraitLevelLabel;
    public UISprite     kPortraitSprite;
    public UISprite     kPortraitBackColorSprite;
    public UISprite     kReEnterSprite;
    public UILabel      kUserNameLabel;
    public UILabel      kUserPointLabel;
    public UIButton     kVisitButton;

    /// <summary>
    /// Set by InitializeWidgets and read by Callback_VisitToUser.
    /// </summary>
    protected long lUserID;

    public void InitializeWidgets(WELVAVEX.EFFriendBossList.Join kMember, int iRankNumber)
    {
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(kPortraitSprite, kPortraitBackColorSprite, kMember.delegatee);
        // Shown only for members whose num is above 1.
        kReEnterSprite.gameObject.SetActive(kMember.num > 1);

        SetRankLabel(iRankNumber);
        kUserNameLabel.text     = kMember.nick;
        kUserPointLabel.text    = kMember.max.ToString ();

        kPortraitLevelLabel.text = kMember.level.ToString();

        lUserID                 = kMember.uid;
        // Visiting is disabled on the row of the signed-in account.
        kVisitButton.isEnabled  = (lUserID == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() ? false : true);
    }

    /// <summary>
    /// Resets the shared label settings first, so a row reused for another rank does not keep the
    /// gradient, colour or width of an earlier one. Rank 0 shows only a dash. Ranks 1 to 3 get
    /// gradient labels, with the number and its ordinal in separate labels. Higher ranks put the
    /// number and ordinal together in the minor label, widened from 40 to 80, and the major label
    /// stays empty.
    /// </summary>
    private void SetRankLabel(int rank)
    {
        kRankMajorLabel.text = string.Empty;
        kRankMinorLabel.applyGradient   = false;
        kRankMinorLabel.color           = Variable.GetColor(0xFD, 0xCC, 0x89);
        kRankMinorLabel.width           = 40;

        if (rank == 0)
        {
            kRankMinorLabel.text = "-";
        }
        else if (rank == 1)
        {
            kRankMajorLabel.gradientBottom  = Variable.GetColor(216, 127, 38);
            kRankMinorLabel.applyGradient   = true;
            kRankMinorLabel.color           = Variable.GetColor(255, 255, 255);
            kRankMinorLabel.gradientBottom  = Variable.GetColor(216, 127, 38);

            kRankMajorLabel.text = 1.ToString();
            kRankMinorLabel.text = Util.GetOrdinal(rank);
        }
        else if (rank == 2)
        {
            kRankMajorLabel.gradientBottom  = Variable.GetColor(186, 186, 186);
            kRankMinorLabel.applyGradient   = true;
            kRankMinorLabel.color           = Variable.GetColor(255, 255, 255);
            kRankMinorLabel.gradientBottom  = Variable.GetColor(186, 186, 186);

            kRankMajorLabel.text = 2.ToString();
            kRankMinorLabel.text = Util.GetOrdinal(rank);
        }
        else if (rank == 3)
        {
            kRankMajorLabel.gradientBottom  = Variable.GetColor(57, 132, 255);
            kRankMinorLabel.applyGradient   = true;
            kRankMinorLabel.color           = Variable.GetColor(255, 255, 255);
            kRankMinorLabel.gradientBottom  = Variable.GetColor(57, 132, 255);

            kRankMajorLabel.text = 3.ToString();
            kRankMinorLabel.text = Util.GetOrdinal(rank);
        }
        else
        {
            kRankMinorLabel.text = rank.ToString() + Util.GetOrdinal(rank);
            kRankMinorLabel.width = 80;
        }
    }

    public void Callback_VisitToUser()
    {
        Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(lUserID);
    }
}
