/*
 * Fills one stage button of the spirit sanctum with an opponent's nickname, portrait, level and
 * stage icon, styled by the bit flags that GamedataManager.GetSanctumStageState returns for that
 * opponent and position. A dropped-out opponent is masked with question marks and mono art.
 * Otherwise the victory flag greys the entry and shows the victory label, and the selectable flag
 * lights the stage icon and enables the portrait tween. With neither flag set, the entry gets the
 * disabled, waiting icon.
 */
using UnityEngine;

#pragma warning disable
public class SpiritSanctumStageButton : BaseUIObject
{
    public UILabel NickNameLabel;

    public TweenPosition AccountImgTP;
    public UISprite AccountImgBgSprite;
    public UISprite AccountImgIconSprite;
    public UISprite AccountImgFrameSprite;

    public UISprite LevelBgSprite;
    public UILabel LevelLabel;

    public UILabel VictoryLabel;
    public UISprite StageIcon;

    [HideInInspector]
    public WELVAVEX.EFSanctumList.opInfo opInfo;
    [HideInInspector]
    public int pos = 0; // [1, 2, ...]

    public void SetStageButton(WELVAVEX.EFSanctumList.opInfo _opInfo, int _pos)
    {
        opInfo = _opInfo;
        pos = _pos;

        // 스테이지 값
        int myStateValue = myGM.GamedataManager.GetSanctumStageState(opInfo, pos);

        // The dropout bit is tested before the others, so its masked display wins even when the
        // victory or selectable bits are also set.
        if ((myStateValue & 0x20) == 0x20)
        {
            // 드롭아웃 상태 == 겉보기만 unKnown 처리
            NickNameLabel.text = "????";
            myGM.UIManager.SetIcon(AccountImgIconSprite, "icon_question");
            AccountImgIconSprite.transform.localPosition = Variable.GetVector3(0, 10, 0);
            AccountImgBgSprite.color = Color.black;

            LevelLabel.text = "?";
            myGM.UIManager.SetIcon(AccountImgFrameSprite, "icon_my_team_mono");
            myGM.UIManager.SetIcon(LevelBgSprite, "icon_attribute_circle_plw");

            VictoryLabel.gameObject.SetActive(false);
            // The text is assigned while the label stays hidden.
            VictoryLabel.text = "SECESSION";

            myGM.UIManager.SetIcon(StageIcon, "btn_boss_disable");
        }
        else
        {
            // 정상
            NickNameLabel.text = opInfo.nick;
            myGM.UIManager.SetAccountIcon(AccountImgIconSprite, AccountImgBgSprite, opInfo.delegatee);
            AccountImgIconSprite.transform.localPosition = Variable.GetVector3(0, 5, 0);

            LevelLabel.text = opInfo.level.ToString();
            myGM.UIManager.SetIcon(AccountImgFrameSprite, "icon_my_team");
            myGM.UIManager.SetIcon(LevelBgSprite, "icon_attribute_circle_hero");

            // Alpha, the victory label and the tween are reset on every call, so a victory or
            // selectable look from an earlier call does not linger when the button is refreshed.
            // Only the branches below change them again.
            AccountImgIconSprite.alpha = 1;

            VictoryLabel.gameObject.SetActive(false);

            AccountImgTP.enabled = false;

            string myStageIcon = string.Empty;
            // Victory is tested before selectable, so an entry with both bits is shown as won.
            if ((myStateValue & 0x1) == 0x1)
            {
                // 승리
                myStageIcon = "btn_boss_disable";

                AccountImgBgSprite.color = Color.black;
                myGM.UIManager.SetIcon(AccountImgFrameSprite, "icon_my_team_mono");
                myGM.UIManager.SetIcon(LevelBgSprite, "icon_attribute_circle_plw");

                AccountImgIconSprite.alpha = 0.8f;

                VictoryLabel.gameObject.SetActive(true);

            }
            else if ((myStateValue & 0x2) == 0x2)
            {
                // 선택 가능
                myStageIcon = "btn_boss_able";

                AccountImgTP.enabled = true;

            }
            else
            {
                // 대기
                myStageIcon = "btn_boss_disable";
            }

            myGM.UIManager.SetIcon(StageIcon, myStageIcon);

        }

    }
}
