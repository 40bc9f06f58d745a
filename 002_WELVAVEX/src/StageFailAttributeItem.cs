/*
 * Fills a stage-fail advice card about attributes, naming the weak and strong attribute in a
 * formatted description, tinting two background sprites and setting two attribute icons. Its
 * static helpers map an attribute to a colored text prefix and to a background color, and
 * StageFailCharacterItem uses them too. On click, the base class records the end info, and then a
 * lobby load with the team select panel is reserved before the GameLoading scene is loaded.
 */
using UnityEngine;

#pragma warning disable

public class StageFailAttributeItem : StageFailItem {

    public UISprite WeakBgSprite;
    public UISprite WeakAttributeIcon;

    public UISprite StrongBgSprite;
    public UISprite StrongAttributeIcon;

    public override void Set(int _adviceType, int _adviceValue1, int _adviceValue2, WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
    {
        base.Set(_adviceType, _adviceValue1, _adviceValue2, _endAck, _stageData);

        // 약한 속성은 adviceValue2, 강한속성은 adviceValue1
        int strongAttiribute = adviceValue1;
        // The weak attribute fills the first argument of StageHelp_UI_08 and the strong one the
        // second.
        int weakAttribute   = adviceValue2;

        descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("StageHelp_UI_08"),
            StageFailAttributeItem.GetAttributeTextString(weakAttribute, Util.GetAttriduteString((ATTRIBUTE)weakAttribute)),
            StageFailAttributeItem.GetAttributeTextString(strongAttiribute, Util.GetAttriduteString((ATTRIBUTE)strongAttiribute))
            );

        Color weakBg = StageFailAttributeItem.GetAttributeBgColor(weakAttribute);
        // Only the RGB of the attribute color is used, and the sprite keeps its current alpha.
        WeakBgSprite.color = Variable.GetColor(weakBg.r, weakBg.g, weakBg.b, WeakBgSprite.alpha);

        Color strongBg = StageFailAttributeItem.GetAttributeBgColor(strongAttiribute);
        StrongBgSprite.color = Variable.GetColor(strongBg.r, strongBg.g, strongBg.b, StrongBgSprite.alpha);

        myGM.UIManager.SetIcon(WeakAttributeIcon, Util.GetAttributeIconName((ATTRIBUTE)weakAttribute));
        myGM.UIManager.SetIcon(StrongAttributeIcon, Util.GetAttributeIconName((ATTRIBUTE)strongAttiribute));
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);

        int DungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        // The lobby target is reserved before the GameLoading scene is loaded.
        myGM.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.TEAM_SELECT_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
        myGM.SceneManager.LoadLevel("GameLoading");
    }

    /// <summary>
    /// Prefixes the text with an NGUI color tag for the six listed attributes; any other value
    /// returns the text unchanged.
    /// </summary>
    public static string GetAttributeTextString(int attribute, string text)
    {
        switch (attribute)
        {
            case (int)ATTRIBUTE.FIRE:
                return "[FF3000]" + text;
            case (int)ATTRIBUTE.EARTH:
                return "[F47F0F]" + text;
            case (int)ATTRIBUTE.LIGHT:
                return "[E4FF00]" + text;
            case (int)ATTRIBUTE.AQUA:
                return "[00FFEA]" + text;
            case (int)ATTRIBUTE.WIND:
                return "[007EFF]" + text;
            case (int)ATTRIBUTE.DARK:
                return "[D673FF]" + text;
        }

        return text;
    }

    /// <summary>
    /// Any attribute outside the six cases falls back to the 255, 255, 255 color.
    /// </summary>
    public static Color GetAttributeBgColor(int attribute)
    {
        switch (attribute)
        {
            case (int)ATTRIBUTE.FIRE:
                return Variable.GetColor(109, 37, 26);
            case (int)ATTRIBUTE.EARTH:
                return Variable.GetColor(109, 67, 26);
            case (int)ATTRIBUTE.LIGHT:
                return Variable.GetColor(96, 89, 23);
            case (int)ATTRIBUTE.AQUA:
                return Variable.GetColor(23, 96, 95);
            case (int)ATTRIBUTE.WIND:
                return Variable.GetColor(32, 67, 110);
            case (int)ATTRIBUTE.DARK:
                return Variable.GetColor(74, 64, 103);
        }

        return Variable.GetColor(255, 255, 255);
    }


}
