/// <summary>
/// QUICK_DIRECTION_UI numbers UI screens, with gaps at 10, 11 and 19, and QUICK_DIRECTION_TYPE
/// gives the kind of target: none, stage, UI, dungeon or web address. Casting a skipped number
/// yields an unnamed value.
/// </summary>
public enum QUICK_DIRECTION_UI
{
	UI_WORLDMAP = 1,
	UI_TOWER = 2,	
	UI_PVP1VS1 = 3,
	UI_PVP3VS3 = 4,
	UI_FRIEND_DUNGEON = 5,
	UI_INFINITY_DUNGEON = 6,
	UI_GUILD_RAID = 7,
	UI_GUILD_DUNGEON = 8,
	UI_FRIEND = 9,
	UI_TRAINING = 12,
	UI_WORLDBOSS = 13,	
	UI_GUILD = 14,
	UI_GOLD_SHOP = 15,
	UI_LUCKY_SHOP = 16,
	UI_SHOP = 17,
	UI_CHARACTER_PANEL = 18,
	UI_ENERGY_SHOP = 20,
    UI_WEEKLY_DUNGEON = 21,
    UI_HERO_BATTLE = 22,
    UI_FUND = 23,
	UI_SALE_SHOP = 24,
    UI_VICTORY_BATTLE_PANEL = 25,
	UI_SPIRIT_SANCTUM = 26,
	UI_CASH_SHOP = 27,
	UI_ITEM_BAG = 28,
	UI_JEWEL_BAG = 29,
	UI_EVENT = 30,

}


public enum QUICK_DIRECTION_TYPE
{
	TYPE_NONE		=0, //없음
	TYPE_STAGE		=1, //스테이지
	TYPE_UI			=2, //UI
	TYPE_DUNGEON	=3, //던전
	TYPE_URL		=4, //웹
}
