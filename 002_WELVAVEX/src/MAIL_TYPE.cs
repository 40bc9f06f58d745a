// Mail, chat, guild, quest and store-service codes under the names the screens use.

/// <summary>
/// Mail boxes of MailManager.NewMailCount; 0 counts all of them.
/// </summary>
public enum MAIL_TYPE { TYPE_MAIL = 1, TYPE_GIFT = 2, TYPE_GUILD = 3 }

public struct Mail_Constant
{
	public enum MAIL_ACCOUNT_TYPE { SENDER = 0 }
}

/// <summary>
/// Mail states: 1 unread, 2 read (MailManager sets 2 on reading).
/// </summary>
public enum MAIL_VIEW { TYPE_READY = 1 }

public enum MAIL_BTN_TAG { TYPE_READ = 2 }

/// <summary>
/// Inbox categories as GiftItem reads them too: 1 a player's message, 3 a message of a UI code and
/// its arguments (EFMailBoxList.Ack.Msg); guild mail is of category 3, its box's number.
/// </summary>
public enum MSGBOX_CATEGORY { TYPE_USER = 1, TYPE_SYSTEM = 3 }

/// <summary>
/// Prohibit apply codes with no PROHIBIT counterpart; only PROHIBIT_CHAT leaves markup out.
/// </summary>
public enum PROHIBIT_APPLY { PROHIBIT_APPLY_MAIL = 8 }

public enum CHAT_CHANNEL_TYPE { NORMAL_EFCHANNEL = CHAT_TYPE.NORMAL, CLAN_EFCHANNEL = CHAT_TYPE.GUILD }

/// <summary>
/// Guild member grade 1 is the master.
/// </summary>
public enum CLAN_MEMBER_AUTHORITY { MAS = 1 }

public struct NotificationStructs
{
	public enum JOIN_TYPE { APPROVE = GUILD_JOIN_TYPE.NORMAL }

	public enum GUILD_RANK { LEADER = CLAN_MEMBER_AUTHORITY.MAS }
}

/// <summary>
/// Daily quest states sent by the server.
/// </summary>
public enum QUEST_STATE_DEFINE { QUEST_INCOMPLETE, QUEST_COMPLETE, QUEST_RECEIVED }

/// <summary>
/// StoreService rows: Type names what the condition counts (PGS_TYPE), GoogleType 1 an
/// achievement and 3 a leaderboard score.
/// </summary>
public enum StoreService_Type { Stage = PGS_TYPE.STAGEID, Leaderboard = PGS_TYPE.ACCOUNT_LEVEL, Character = PGS_TYPE.CHARACTER_GET, Quest = PGS_TYPE.DUNGEONID }

public enum StoreService_Subtype { Claer = 1, MultiClear = 2 }

public enum StoreService_GoogleType { Achieve = 1 }

public enum StoreType { Google = SERVER_MARKET_TYPE.PLAY_STORE }
