// Indices into UIManager.UISoundList under the names other screens use; the values are UISound's.

public enum UI_SOUND
{
	SLOT_LEVEL_UP = UISound.LevelUp,
	RESULT = UISound.GetReward,
	FRIEND_DUNGEON_RUINS_BULK_OPEN = UISound.GetReward,
	FRIEND_DUNGEON_RUINS_SELECTED_BLESS = UISound.EnchantSound,
}

public enum UISOUND_TYPE { SELECT = UISound.SmallButton }

public enum UI_SOUND_TYPE { POPUP_OPEN = UISound.SmallButton }

public enum SOUND_TYPE { SELECT_SOUND = UISound.SmallButton }

public enum UI_GLOBAL_SOUND_TYPE { EQUIPMENT = UISound.Equip_Upgrade }

public enum SYSTEM_SOUND { TradeItem = UISound.Buy_Reward }

public enum InGameSound { SOectbtn2 = UISound.BigButton, SOnpctalk2 = UISound.NpcShop }

public enum LDUISoundEnums { LDEter_Get_Change = UISound.GetReward, LDEter_Reward = UISound.GetReward }

public enum UISoundType { UI_CLICK = UISound.SmallButton, SPIRIT_CARD_DRAW = UISound.Get_Spirit }

public struct UISoundListIndex
{
	public const int COMPLETE = UISound.Upgrade01;
}

public enum LobbySoundState { SPIRIT_GAINITEM = UISound.Get_Spirit }

public enum eUISound { StarSound = UISound.End_Star, RewardItemSound = UISound.End_Get_Item, HallOfVictorySound = UISound.Stage_Succ, FailSound = UISound.Stage_Fail }
