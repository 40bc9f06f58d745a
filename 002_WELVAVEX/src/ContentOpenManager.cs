/*
 * Decides from the Contents table whether a game feature is enabled and whether the player has
 * unlocked it, either by account level or by clearing a stage, and can show an error popup when it
 * is locked. Both checks are static, keep no state, and read the table and NetdataManager on every
 * call.
 */
using UnityEngine;

public class ContentOpenManager
{
    /// <summary>
    /// Values are used as indexes into the Contents table through iContentType.
    /// </summary>
    public struct ConentType
    {
        public const int CONTENT_TRAIN			= 1;        //수련원
        public const int CONTENT_HERO_TOWER		= 2;        //영웅의 탑
        public const int CONTENT_PVP			= 3;        //투기장
        public const int CONTENT_FRIEND_BOSS	= 4;        //친구 보스
        public const int CONTENT_HERO_BATTLE	= 5;        //용사의 전장
        public const int CONTENT_WEELKY_DUNGEON = 6;
        public const int CONTENT_JEWEL_FOREST = 7;
        public const int CONTENT_SPIRIT_SANCTUM = 8;
        public const int CONTENT_IMMORTAL = 9;
        public const int CONTENT_MULTI_PVP = 10;
        
        public const int CONTENT_MAIL			= 1001;     
        public const int CONTENT_GAME_SPEED		= 1002;     //게임 속도
        public const int CONTENT_AUTO_SKILL		= 1003;     //스킬 사용 설정
        public const int CONTENT_CHARACTER		= 1004;
        public const int CONTENT_LUCKY_SHOP     = 1005;     
        public const int CONTENT_SKILL_TAB      = 1006;     
        public const int CONTENT_JEWEL_TAB      = 1007;            
    }

    /// <summary>
    /// Values of a Contents row's Open_Type, which selects the unlock rule in IsUseableContennt.
    /// </summary>
    public struct ContentOpenType
    {
        public const int OPEN_TYPE_ACCOUNT_LEVEL		= 1;
        public const int OPEN_TYPE_STAGE_CLEAR			= 2;
    }

    public ContentOpenManager()
    {
    }

    /// <summary>
    /// A missing table row counts as active, Open_Type 0 as inactive, and any other Open_Type as
    /// active.
    /// </summary>
    static public bool IsActiveContennt(int iContentType)
    {
        RowDataContainer.Contents.DataSegment data = TableManager.GetContentsByIndex(iContentType);
        if (data == null)
        {
            return true;
        }

        if (data.Open_Type == 0)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Unlike IsActiveContennt, a missing row returns false, as does any Open_Type other than the
    /// two handled, 0 included. The popup is shown only when bOpenErrorPopup is set and the rule
    /// fails.
    /// </summary>
    static  public bool IsUseableContennt(int iContentType, bool bOpenErrorPopup = false)
    {
        RowDataContainer.Contents.DataSegment data = TableManager.GetContentsByIndex(iContentType);
        if (data != null)
	    {
            switch (data.Open_Type)
            {
                case ContentOpenType.OPEN_TYPE_ACCOUNT_LEVEL:

                    // Example: account level 15 with Open_Value 15 unlocks the content.
                    if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= data.Open_Value)
                    {
                        return true;
                    }
                    else
                    {
                        if (bOpenErrorPopup)
                        {                            
                            // Open_Value is passed as the popup's format argument, so the message
                            // can name the level required.
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Contents_Level_Error",
                            new object[] { data.Open_Value },
                            null,
                            null,
                            true
                            );
                        }
                    }
                    break;
                case ContentOpenType.OPEN_TYPE_STAGE_CLEAR:
                    // Under this rule Open_Value holds a stage ID; when the stage row is missing,
                    // the method returns false with no popup.
                    RowDataContainer.StageInfo.DataSegment stageData =  TableManager.GetStageInfoByStageID(data.Open_Value);
                    if (stageData != null)
                    {
                        // The three tests run in this order so the dungeon key and the list index
                        // are checked before use; Count >= StageOrder makes index StageOrder - 1
                        // valid. Example: StageOrder 3 needs at least 3 stage entries and reads
                        // index 2, where stars above 0 counts as cleared.
                        if (Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(stageData.DungeonID) &&
                            Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageData.DungeonID].stages.Count >= stageData.StageOrder &&
                            Singleton<GameManager>.instance.NetdataManager.GetDungeon()[stageData.DungeonID].stages[stageData.StageOrder - 1].stars > 0)
                        {
                            return true;
                        }
                        else
                        {
                            if (bOpenErrorPopup)
                            {
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Contents_Stage_Error",
                                new object[] { stageData.StageName },
                                null,
                                null,
                                true
                                );
                            }
                        }
                    }
                    break;
            }          

	    }
        return false;
    }
}
