/*
 * Declares the request and acknowledgement message pairs for a game client-server protocol. Each
 * operation is an outer class holding a nested Req that derives from ReqBase and an Ack that
 * derives from AckBase. Most members are public fields, and many collections and objects get
 * initializers, so a freshly constructed message starts with them empty rather than null. The
 * dungeon, tower, ST dungeon and immortal start and end messages reuse GameStart and GameEnd by
 * inheriting their Req and Ack. The only logic is in GameStart.Ack, which lazily parses
 * comma-separated monster strings into Monster objects, and in GameEnd.Req.Death, which formats
 * its four fields into such a string.
 */
using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// The Req sends app credentials, client version and device details. The Ack returns a session
	/// key, a redirect string and three long version counters alongside its flag and service ints.
	/// </summary>
	public class EFClientLogin
	{
        /// <summary>
        /// None of these fields has an initializer, so the strings are null and market is 0 unless
        /// they are set.
        /// </summary>
        public class Req : ReqBase
        {
            public string appId;
            public string appSecretKey;
            public string clientVersion;
            public string os;
            public string deviceId;
            public string platform;
            public int market;
            public string mcc;
            public string error;
        };
        public class Ack : AckBase
        {
            public int flag;
            public string redirect;
            public string appSessionKey;
            public long eventVersion;
            public int service;
            public long serverGroupVersion;
            public long dataVersion;
        };
	}

	public class EFUserLogin
	{
        public class Req : ReqBase
        {
            public string accessToken;
            public string refreshToken;
            public string userKey;
            public string mcc;
            public string language;
            /// <summary>
            /// Initialized empty, so a login request without URLs still carries an empty dictionary
            /// rather than null.
            /// </summary>
            public Dictionary<string,string> urls = new Dictionary<string,string>();
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// The explicit 0 is the same value an int field gets by default.
            /// </summary>
            public int iFlag = 0;
            public int count;
            public DateTime serverTime;
            /// <summary>
            /// new DateTime() equals default(DateTime), which is the same value the field would
            /// hold without an initializer.
            /// </summary>
            public DateTime expired = new DateTime();
        };
	}

	public class EFUserServerListGet
	{
        /// <summary>
        /// Has no fields of its own, so the request carries only what ReqBase provides.
        /// </summary>
        public class Req : ReqBase
        {
        };
        
        public class Ack : AckBase
        {
            /// <summary>
            /// Each Item pairs a serverGroup number with the nick and account level held in that
            /// group.
            /// </summary>
            public List<Item> items = new List<Item>();

            public class Item
            {
                public int serverGroup;
                public string nick;
                public int accountLevel;
            }
        };
	}

	/// <summary>
	/// The Req names a single serverGroup, and the Ack answers with one offset int.
	/// </summary>
	public class EFUserServerListIn
	{
        public class Req : ReqBase
        {
            public int serverGroup;
        };
        public class Ack : AckBase
        {
            public int offset;
        };
	}
	public class EFUserLogout
	{
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
        };
	}

    /// <summary>
    /// The withdraw and cancel pairs declare no fields beyond their base classes. Only the status
    /// Ack adds data.
    /// </summary>
    public class EFUserWithDraw
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
        };
    }
    public class EFUserWithdrawStatus
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// A plain int with no mapping defined here, read together with date.
            /// </summary>
            public int status;
            public DateTime date;
        };
    }
    public class EFUserWithdrawCancel
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
        };
    }
    /// <summary>
    /// The Req sends a single key/value pair, while the Ack returns a whole string-to-string
    /// dictionary.
    /// </summary>
    public class EFClientDataSet
	{
        public class Req : ReqBase
        {
            public string key;
            public string value;
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// Starts empty, so readers can iterate it even when no entries were returned.
            /// </summary>
            public Dictionary<string, string> data = new Dictionary<string, string>();
        };
	}

	public class EFAccountData
	{
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// The initializer requires Account to have an accessible parameterless constructor.
            /// </summary>
            public Account account = new Account();
        };
	}

    public class EFCharacterDetail
    {
        public class Req : ReqBase
        {
            /// <summary>
            /// The request lists groups as ints, whereas the Ack's characters dictionary is keyed
            /// by string.
            /// </summary>
            public List<int> charGrps = new List<int>();
        };
        public class Ack : AckBase
        {
            public Dictionary<string, Character> characters;

            /// <summary>
            /// Builds the dictionary in the constructor, so every new Ack has a non-null, empty
            /// characters map, the same effect as the field initializers used elsewhere.
            /// </summary>
            public Ack()
            {
                characters = new Dictionary<string,Character>();
            }
        };
    }
	public class EFNickCheck
	{
        public class Req : ReqBase
        {
            public string nick;
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// The answer is carried as an int rather than a bool and starts at 0.
            /// </summary>
            public int bExisted = 0;
        };
	}

	public class EFNickUpdate
	{
        public class Req : ReqBase
        {
            public string nick;
        };
        public class Ack : AckBase
        {
            public string nick;
            /// <summary>
            /// Returned next to the accepted nick so the caller also receives an updated Asset.
            /// </summary>
            public Asset asset = new Asset();
        };
	}

    public class EFDelegateeSet
    {
        public class Req : ReqBase
        {
            /// <summary>
            /// The request and the acknowledgement carry the same Account.Delegatee shape.
            /// </summary>
            public Account.Delegatee delegatee = new Account.Delegatee();
        };
        public class Ack : AckBase
        {
            public Account.Delegatee delegatee = new Account.Delegatee();
        };
    }

	public class EFInventoryAdd
	{
        public class Req : ReqBase
        {
            /// <summary>
            /// The kind of inventory expansion, as an int. The Ack replies with the resulting size
            /// and an Asset.
            /// </summary>
            public int type;
        };
        public class Ack : AckBase
        {
            public int size;
            public Asset asset = new Asset();
        };
	}
	public class EFCharacterEvol
	{
        public class Req : ReqBase
        {
            public int charGrp;
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// Unlike character, asset has no initializer and stays null unless it is set.
            /// </summary>
            public Asset asset;
            public Character character = new Character();
        };
	}
    public class EFCharacterSkillUp
    {
        public class Req : ReqBase
        {
            public int charGrp;
            /// <summary>
            /// Req and Ack both use the nested skill class below, so the reply echoes the same
            /// per-skill shape with updated levels.
            /// </summary>
            public List<skill> skills = new List<skill>();
        };
        public class Ack : AckBase
        {
            public int charGrp;
            public List<skill> skills = new List<skill>();
            /// <summary>
            /// Returned with asset so the caller receives both the skill point state and the asset
            /// after the upgrade.
            /// </summary>
            public Account.TimeGenAsset skillPoint = new Account.TimeGenAsset();
            public Asset asset = new Asset();
        };

        /// <summary>
        /// Shared by Req and Ack. It identifies a skill by type and idx and holds both level and
        /// upgradeLv.
        /// </summary>
        public class skill
        {
            public int type;
            public long idx;
            public int level;
            public int upgradeLv;
        }
    }

    public class EFSkillPointBuy
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            public Account.TimeGenAsset skillPoint = new Account.TimeGenAsset();
            public Asset asset = new Asset();
        };
    }

    public class EFCharacterSoulEx
    {
        public class Req : ReqBase
        {
            /// <summary>
            /// In the Req charGrpTo is a long id, but the Ack's field with the same name is an
            /// Asset.
            /// </summary>
            public long charGrpTo;
            public List<SoulItem> charGrpFrom = new List<SoulItem>();
        };
        public class Ack : AckBase
        {
            public Asset charGrpTo = new Asset();
            public List<Asset> charGrpFrom = new List<Asset>();
        };
        /// <summary>
        /// Names a source group and how many units to take from it. The Ack returns one Asset per
        /// source in charGrpFrom.
        /// </summary>
        public class SoulItem
        {
            public long charGrp;
            public int count;
        }
    }

    public class EFTrainSetSlot
    {
        public class Req : ReqBase
        {
            public int idx;
            public int charGrp;
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// Neither field is initialized, so both are null unless set.
            /// </summary>
            public Account.Training training;
            public Character character;

            /// <summary>
            /// Inside this Ack the name Character resolves to this nested class and not to the
            /// top-level Character used by other messages.
            /// </summary>
            public class Character
            {
                public int charGrp;
                public int level;
                public int exp;
            }
        };
    }

    public class EFTrainGainExp
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// Has no initializer, so it is null unless set. Values use the nested Character below,
            /// not the top-level type.
            /// </summary>
            public Dictionary<string, Character> characters;

            public class Character
            {
                public int charGrp;
                public int level;
                public int exp;
                /// <summary>
                /// Carries the experience gained this time, next to the resulting level and exp,
                /// plus the date and next timestamps.
                /// </summary>
                public int gainExp;
                public DateTime date;
                public DateTime next;
            }
        };
    }

    public class EFTrainBuyTicket
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// Not initialized, so it is null unless set, unlike rewards.
            /// </summary>
            public Asset asset;
            public VIP.Item vip;
            public GameReward rewards = new GameReward();
        };
    }

    public class EFTrainSkipExp
    {
        public class Req : ReqBase
        {
            public List<SkipInfo> skipInfo = new List<SkipInfo>();
            /// <summary>
            /// Each entry pairs a training slot idx with a skip count. The Ack answers with one
            /// TrainResult per processed slot.
            /// </summary>
            public class SkipInfo
            {
                public int idx;
                public int count;
            }
        };
        public class Ack : AckBase
        {
            public Asset asset = new Asset();
            public List<TrainResult> results = new List<TrainResult>();

            public class TrainResult
            {
                public int idx;
                /// <summary>
                /// Reuses the gain-experience character shape, so skip results and normal gains
                /// carry the same fields.
                /// </summary>
                public EFTrainGainExp.Ack.Character character;
            }
        };
    }

    public class EFTrainingSlotAdd
    {
        public class Req : ReqBase
        {
            public int slot;
        };
        public class Ack : AckBase
        {
            public Asset asset = new Asset();
            /// <summary>
            /// Returns the new Account.Training entry together with the asset after paying for it.
            /// </summary>
            public Account.Training slot = new Account.Training();
        };
    }

    public class EFTrainingLvlUp
    {
        public class Req : ReqBase
        {
            public int slot;
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// The slot's resulting level, sent with the asset after the cost.
            /// </summary>
            public int level;
            public Asset asset = new Asset();
        };
    }

    public class EFAccountLvlCheck
    {
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            public int bFlag; // 레벨 변동 여부
            public int level;
            public long exp;

            /// <summary>
            /// Initialized, so the reward object is present even when bFlag reports no change.
            /// </summary>
            public GameReward rewards = new GameReward();
        };
    }
    public class EFItemEnchant
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public List<item> items = new List<item>();
        };
        public class Ack : AckBase
        {
            public int charGrp;
            public List<item> items = new List<item>();
            public Asset asset = new Asset();
        };
        /// <summary>
        /// Shared by Req and Ack. It pairs an equipment part with an enchant level.
        /// </summary>
        public class item
        {
            public int parts;
            public int level;
        }
    }
    public class EFItemEvol
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int parts;
        };
        public class Ack : AckBase
        {
            public int charGrp;
            public int parts;
            public int grade;
            /// <summary>
            /// Lists materials as GameReward.CItem entries next to the resulting grade and the
            /// asset.
            /// </summary>
            public List<GameReward.CItem> materials = new List<GameReward.CItem>();
            public Asset asset = new Asset();
        };
    }
    public class EFItemAutoEvol
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int parts;
        };
        public class Ack : AckBase
        {
            public int charGrp;
            public int parts;
            public int grade;
            public List<GameReward.CItem> materials = new List<GameReward.CItem>();

            /// <summary>
            /// The auto variant adds a gained item, a cost list, several assets and an Item for
            /// lackItem on top of the plain evolve fields.
            /// </summary>
            public GameReward.CItem gain = new GameReward.CItem();
            public List<GameReward.CItem> costs = new List<GameReward.CItem>();
            public List<Asset> assets = new List<Asset>();
            public Item lackItem = new Item();
        };
    }
    public class EFItemAdvance
    {
        public class Req : ReqBase
        {
            public int charGrp;
        };
        public class Ack : AckBase
        {
            public int charGrp;
            public int itemAdvance;
        };
    }
    public class EFItemMake
    {
        public class Req : ReqBase
        {
            public long itemId;
            public int count;
        };
        public class Ack : AckBase
        {
			public GameReward.CItem gain = new GameReward.CItem();
			/// <summary>
			/// The make and auto-make Acks have the same shape: one gained item, a list of costs
			/// and one Asset.
			/// </summary>
			public List<GameReward.CItem> costs = new List<GameReward.CItem>();
            public Asset asset = new Asset();
        };
    }
    public class EFItemAutoMake
    {
        public class Req : ReqBase
        {
            public long itemId;
            public int count;
        };
        public class Ack : AckBase
        {
			public GameReward.CItem gain = new GameReward.CItem();
			public List<GameReward.CItem> costs = new List<GameReward.CItem>();
            public Asset asset = new Asset();
        };
    }
    public class EFItemSell
    {
        public class Req : ReqBase
        {
            public long idx;
            public int count;
        };
        public class Ack : AckBase
        {
            public long idx;
            public int count;
            /// <summary>
            /// Here asset is a list, whereas most acknowledgements carry a single Asset.
            /// </summary>
            public List<Asset> asset = new List<Asset>();
        };
    }
    public class EFStashBoxGet
    {
        public class Req : ReqBase
        {
            /// <summary>
            /// The request carries an Item, and the Ack returns the stash contents as plain strings
            /// in _stashBox.
            /// </summary>
            public Item lackItem = new Item();
        };
        public class Ack : AckBase
        {
            public List<string> _stashBox = new List<string>();
        };
    }

    public class EFJewelEquip
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            public int replaceType; //0:교체 1: 교체해서 장착 해제
            public long itemGid;
        }
        public class Ack : AckBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            public int replaceType; //0:교체 1: 교체해서 장착 해제
            public long itemGid;
            /// <summary>
            /// Both jewel and swapJewel are initialized, so the swap slot is a non-null Jewel even
            /// when nothing was swapped.
            /// </summary>
            public Jewel jewel = new Jewel();
            public Jewel swapJewel = new Jewel();
            public Asset asset = new Asset();
        };
    }

    public class EFJewelEnchant
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            /// <summary>
            /// The jewels consumed as enchant material, listed by their long gids. The Ack echoes
            /// them back.
            /// </summary>
            public List<long> itemGids = new List<long>();
        }
        public class Ack : AckBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            public List<long> itemGids = new List<long>();
            public Jewel jewel = new Jewel();
            public Asset asset = new Asset();
        };
    }

    public class EFJewelEnchantInInven
    {
        public class Req : ReqBase
        {
            /// <summary>
            /// The InInven variants identify the target jewel by a long id instead of the charGrp
            /// plus slot used by the equipped variants.
            /// </summary>
            public long target;
            public List<long> itemGids = new List<long>();
        }
        public class Ack : AckBase
        {
            public List<long> itemGids = new List<long>();
            public Jewel jewel = new Jewel();
            public Asset asset = new Asset();
        };   
    }

    public class EFJewelPromotion
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
        }
        public class Ack : AckBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            public Jewel jewel = new Jewel();
            public Asset asset = new Asset();
        };
    }

    public class EFJewelPromotionInInven
    {
        public class Req : ReqBase
        {
            public long target;
        }
        public class Ack : AckBase
        {
            public Jewel jewel = new Jewel();
            public Asset asset = new Asset();
        };
    }

    public class EFJewelTranscendence
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            public List<long> itemGids = new List<long>();
        }
        public class Ack : AckBase
        {
            public int charGrp;
            public int slot;     // 젬 슬롯
            public List<long> itemGids = new List<long>();
            /// <summary>
            /// Unlike the enchant and promotion Acks, this one declares no Asset field.
            /// </summary>
            public Jewel jewel = new Jewel();
        };
    }

    public class EFJewelTranscendenceInInven
    {
        public class Req : ReqBase
        {
            public long target;
            public List<long> itemGids = new List<long>();
        }
        public class Ack : AckBase
        {
            public Jewel jewel = new Jewel();
            public List<long> itemGids = new List<long>();
        };
    }

	public class EFSpiritLvlUp
	{
		public class Req : ReqBase
		{
            public long spiritGid;
            /// <summary>
            /// The gids of the spirits consumed. The Ack echoes them with the updated Spirit and a
            /// list of assets.
            /// </summary>
            public List<long> burnSpirits = new List<long>();
		};
		public class Ack : AckBase
		{
            public Spirit spirit = new Spirit();
            public List<long> burnSpirits = new List<long>();
            public List<Asset> assets = new List<Asset>();
		};
	}
    public class EFSpiritEquipLvlUp
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public List<long> burnSpirits = new List<long>();
        };
        public class Ack : AckBase
        {
            /// <summary>
            /// The equip variants target a character group and return a top-level Character instead
            /// of a single Spirit.
            /// </summary>
            public Character character = new Character();
            public List<long> burnSpirits = new List<long>();
            public List<Asset> assets = new List<Asset>();
        };
    }
	public class EFSpiritEquip
	{
		public class Req : ReqBase
		{
            public int charGrp;
            public long spiritGid;
            /// <summary>
            /// An int choice sent by the client and echoed in the Ack. Its values are not defined
            /// in this class.
            /// </summary>
            public int replaceType;
        };
		public class Ack : AckBase
		{
            public int replaceType;
            /// <summary>
            /// Returned with both equipSpirit and offEquipSpirit, which are initialized so the
            /// caller gets non-null Spirit objects.
            /// </summary>
            public long delSpiritGid;
            public Spirit equipSpirit = new Spirit();
            public Spirit offEquipSpirit = new Spirit();
            public List<Asset> asset = new List<Asset>();
        };
	}
	public class EFSpiritEvol
	{
		public class Req : ReqBase
		{
            public long spiritGid;
            public List<long> burnSpirits = new List<long>();
		};
		public class Ack : AckBase
		{
            public Spirit spirit = new Spirit();
            public List<long> burnSpirits = new List<long>();
            public List<Asset> asset = new List<Asset>();
		};
	}
	public class EFSpiritEquipEvol
	{
		public class Req : ReqBase
		{
            public int charGrp;
            public List<long> burnSpirits = new List<long>();
		};
		public class Ack : AckBase
		{
            /// <summary>
            /// Unlike EFSpiritEquipLvlUp.Ack, this reply carries no assets list.
            /// </summary>
            public Character character = new Character();
            public List<long> burnSpirits = new List<long>();
		};
	}
	public class EFSpiritBreak
	{
		public class Req : ReqBase
		{
            public List<long> burnSpirits = new List<long>();
		};
		public class Ack : AckBase
		{
            public List<long> burnSpirits = new List<long>();
            /// <summary>
            /// Lists what breaking the burnSpirits produced, as GameReward.CItem entries.
            /// </summary>
            public List<GameReward.CItem> gains = new List<GameReward.CItem>();
		};
	}
    public class EFSpiritAwake
    {
        public class Req : ReqBase
        {
            public long spiritGid;
            public int slot;
            /// <summary>
            /// Chooses the awake slot and grade. The Ack returns the updated Spirit with costs and
            /// assets.
            /// </summary>
            public int awakeGrade;
        };
        public class Ack : AckBase
        {
            public Spirit spirit = new Spirit();
            public List<GameReward.CItem> costs = new List<GameReward.CItem>();
            public List<Asset> assets = new List<Asset>();
        };
    }
    public class EFSpiritEquipAwake
    {
        public class Req : ReqBase
        {
            public int charGrp;
            public int slot;
            public int awakeGrade;
        };
        public class Ack : AckBase
        {
            public Character character = new Character();
            public List<GameReward.CItem> costs = new List<GameReward.CItem>();
            public List<Asset> assets = new List<Asset>();
        };
    }

	/// <summary>
	/// Base message pair for a battle start. EFDungeonGameStart, EFTowerGameStart,
	/// EFSTDungeonGameStart and EFImmortalGameStart derive their Req and Ack from it and inherit
	/// every field plus the monsters parsing.
	/// </summary>
	public class GameStart
	{
        public class Req : ReqBase
        {
            public long stageIdx;
            public Team team = new Team();

            /// <summary>
            /// The team is a list of slot entries, each carrying a group, grade, skill ids, stat
            /// ints, a Spirit and a Costume.
            /// </summary>
            public class Team
            {
                public List<Character> slots = new List<Character>();

                public class Character
                {
                    public int charGrp;
                    public int grade;
                    public List<long> skills = new List<long>();
                    public List<int> stats = new List<int>();
                    public Spirit spirit = new Spirit();
                    public Costume costume = new Costume();
                }
            }
        };
        public class Ack : AckBase
        {
            public long gameKey;        // 캐릭터 정보는 gameEnd 시 GameStart 보낸 데이터 반환
            public int accountExp;
            /// <summary>
            /// Raw monster entries as strings in the form "idx,gid". They are read only through the
            /// monsters property below.
            /// </summary>
            public List<string> _monsters = new List<string>();
            public Dictionary<string, double> buffs = new Dictionary<string, double>();
            public Account.TimeGenAsset energy = new Account.TimeGenAsset();
            public GameRandom random = new GameRandom();
            
            /// <summary>
            /// A protected holder for the parsed list. Its monsters stays null until the property
            /// is first read, and that null marks the list as not yet built.
            /// </summary>
            protected Container _container = new Container();

            public class Container
            {
                public List<Monster> monsters;
            }

            /// <summary>
            /// On the first get the property parses every string in _monsters into a Monster and
            /// caches the list. Later gets return the same list, so changes made to _monsters
            /// afterwards are not seen. For example, ["5,12"] gives one Monster with idx 5 and gid
            /// 12, and an empty _monsters caches an empty list. A null _monsters makes the foreach
            /// throw NullReferenceException.
            /// </summary>
            public List<Monster> monsters
            {
                get
                {
                    if (_container.monsters == null)
                    {
                        _container.monsters = new List<Monster>();

                        foreach(string data in _monsters)
                        {
                            _container.monsters.Add(new Monster(data));
                        }
                    }
                    return _container.monsters;
                }
            }

            /// <summary>
            /// Field initializers run before this body, which then replaces _monsters and buffs
            /// with new empty instances. Either way the Ack starts with both collections empty.
            /// </summary>
            public Ack()
            {
                _monsters      = new List<string>();
                buffs          = new Dictionary<string, double>();
            }

            public class Monster
            {
                public long idx;
                public int gid;

                /// <summary>
                /// Needed because a string constructor also exists.
                /// EFImmortalLinkStart.Ack.Link.Monster declares no constructor and relies on this
                /// one.
                /// </summary>
                public Monster()
                {
                }

                /// <summary>
                /// Splits on commas and converts the first two parts, ignoring any further parts. A
                /// string with no comma throws IndexOutOfRangeException at elements[1], and
                /// non-numeric text throws FormatException.
                /// </summary>
                public Monster(string packet)
                {
                    string[] elements = packet.Split(',');
                    this.idx = Convert.ToInt64(elements[0]);
                    this.gid = Convert.ToInt32(elements[1]);
                }
            }
        };
	}

	public class GameEnd
	{
        public class Req : ReqBase
        {
            public long gameKey;
            public int endType;
            public int pauseTime;
            /// <summary>
            /// Plain strings. Death.toPacket below produces strings in a four-field comma form.
            /// </summary>
            public List<string> death = new List<string>();
            public List<Character> slots = new List<Character>();
            public Dictionary<string, int> skills = new Dictionary<string, int>();
            public List<BattleRecord> battleRecords = new List<BattleRecord>();

            public class Death
            {
                public long seqNo;
                public int gid;
                public int charGrp;
                public long skill;

                /// <summary>
                /// Joins the fields in order with commas. For example, seqNo 3, gid 7, charGrp 101
                /// and skill 2001 give "3,7,101,2001".
                /// </summary>
                public string toPacket()
                {
                    return String.Format("{0},{1},{2},{3}", seqNo, gid, charGrp, skill);
                }
            }
            /// <summary>
            /// Unlike the start-side team entry, this one reports hp and a per-character skill
            /// dictionary instead of a Spirit and a Costume.
            /// </summary>
            public class Character
            {
                public int charGrp;
                public int grade;
                public int hp;
                public Dictionary<string, int> skills = new Dictionary<string, int>();
                public List<int> stats = new List<int>();
            }
        };
        public class Ack : AckBase
        {
            public int success;
            public int accountExp;
            public Account.TimeGenAsset energy = new Account.TimeGenAsset();
            public GameReward rewards = new GameReward();
            /// <summary>
            /// A second GameReward, kept apart from rewards. Both are initialized, so neither is
            /// null.
            /// </summary>
            public GameReward first = new GameReward();
            public List<Character> characters = new List<Character>();
            /// <summary>
            /// 1 when this end opened the secret (hidden) shop or the dark shop.
            /// </summary>
            public int hiddenShop;
            public int darkShop;

            /// <summary>
            /// Inside this Ack, Character means this nested class with level and exp, not the
            /// top-level type.
            /// </summary>
            public class Character
            {
                public int charGrp;
                public int level;
                public int exp;
            }
        };
	}

	/// <summary>
	/// The Req adds playCount to GameStart.Req. The Ack adds an Asset to GameStart.Ack and keeps
	/// the inherited monsters parsing.
	/// </summary>
	public class EFDungeonGameStart
	{
        public class Req : GameStart.Req
        {
            public int playCount;
        };
        public class Ack : GameStart.Ack
        {
			public Asset asset = new Asset();
        };
	}
	public class EFDungeonGameEnd
	{
        public class Req : GameEnd.Req
        {
        };
        /// <summary>
        /// Extends GameEnd.Ack with stars and friendStage.
        /// </summary>
        public class Ack : GameEnd.Ack
        {
            public int stars;
            public int friendStage;
        };
	}

	/// <summary>
	/// Adds no fields. It exists as a distinct type with the same shape as GameStart.
	/// </summary>
	public class EFTowerGameStart
	{
        public class Req : GameStart.Req
        {
        };
        public class Ack : GameStart.Ack
        {
        };
	}
	public class EFTowerGameEnd
	{
        public class Req : GameEnd.Req
        {
        };
        /// <summary>
        /// Adds count, stars, charge and clearIdx to the inherited GameEnd.Ack fields.
        /// </summary>
        public class Ack : GameEnd.Ack
        {
            public int count;
            public int stars;
			public int charge;
            public long clearIdx;
			
        };
	}

    public class EFSTDungeonGameStart
    {
        public class Req : GameStart.Req
        {
        };
        public class Ack : GameStart.Ack
        {
        };
    }
    public class EFSTDungeonGameEnd
    {
        public class Req : GameEnd.Req
        {
        };
        public class Ack : GameEnd.Ack
        {
            /// <summary>
            /// The ST dungeon end adds stars and count on top of GameEnd.Ack.
            /// </summary>
            public int stars;
            public int count;
        }
    }
    /// <summary>
    /// The Req adds nothing to EFGameSkip.Req, and the Ack adds only count.
    /// </summary>
    public class EFSTDungeonGameSkip
    {
        public class Req : EFGameSkip.Req
        {
        };
        public class Ack : EFGameSkip.Ack
        {
            public int count;
        };
    }

    public class EFAncientGameSkip
    {
        public class Req : EFGameSkip.Req
        {
            /// <summary>
            /// The ancient skip sends a ticket int and gets back joinCount and addCount.
            /// </summary>
            public int ticket;
        };
        public class Ack : EFGameSkip.Ack
        {
            public int joinCount;
            public int addCount;
        };
    }

	public class EFSTDungeonInfo
	{
        public class Req : ReqBase
        {
        };
        public class Ack : AckBase
        {
            public DateTime resetDate;
            public int weekIdx; // 현재 몇 주 차인지 알려줌
            /// <summary>
            /// Not initialized, so it is null unless set.
            /// </summary>
            public Account.STDungeon stDungeons;
        };
	}

	public class EFImmortalGameStart
	{
		public class Req : GameStart.Req
		{
			/// <summary>
			/// Three int parameters added to the inherited GameStart.Req fields.
			/// </summary>
			public int startIdx;
			public int resume;
			public int retry;
		};
		public class Ack : GameStart.Ack
		{
            public int resume;
            public int attribute; //  재시작한 링크 속성
			public int startIdx;
			public DateTime joinDate;
			public int lapTime;
			public Asset asset = new Asset();
			/// <summary>
			/// The nested Character carries health and mana as floats plus a per-skill coolTime
			/// dictionary.
			/// </summary>
			public List<Character> slots = new List<Character>();
            public List<long> spirits = new List<long>();
            /// <summary>
            /// Mon is declared on EFImmortalGameStart rather than inside Ack, so
            /// EFImmortalLinkStart.Ack reuses it as EFImmortalGameStart.Mon.
            /// </summary>
            public Dictionary<string, Mon> mons = new Dictionary<string, Mon>();

            public class Character
            {
                public int charGrp;
                public float health;
                public float mana;
                public List<long> skills = new List<long>();
                public Dictionary<string, int> coolTime = new Dictionary<string, int>();
            }
		};
        /// <summary>
        /// A level plus a list of idx and grade pairs.
        /// </summary>
        public class Mon
        {
            public int level;
            public List<Data> mons = new List<Data>();

            public class Data
            {
                public int idx;
                public int grade;
            }
        }
	}

    /// <summary>
    /// The Req has fields similar to GameEnd.Req but derives from ReqBase directly. Its Character
    /// swaps hp and stats for float health and mana plus coolTime.
    /// </summary>
    public class EFImmortalLinkStart
    {
        public class Req : ReqBase
        {
            public long gameKey;
            public int attribute; // 결계에 들어간 속성
            public List<string> death = new List<string>();
            public List<Character> slots = new List<Character>();
            public Dictionary<string, int> skills = new Dictionary<string, int>();
            public List<BattleRecord> battleRecords = new List<BattleRecord>();

            public class Character
            {
                public int charGrp;
                public int grade;
                public float health;
                public float mana;
                public Dictionary<string, int> coolTime = new Dictionary<string, int>();
            }
        };
        public class Ack : AckBase
        {
            public int bEndLink;
            public int clearBuff;
            public Dictionary<string, double> buffs = new Dictionary<string, double>();
            /// <summary>
            /// Initialized, so link and its rewards and mons lists are non-null in a new Ack.
            /// </summary>
            public Link link = new Link();
            public Dictionary<string, EFImmortalGameStart.Mon> mons = new Dictionary<string, EFImmortalGameStart.Mon>();

            public class Link
            {
                public int grade;
                public int level;
                public int clearBuff;
                public List<Asset> rewards = new List<Asset>();
                public List<Monster> mons = new List<Monster>();

                /// <summary>
                /// Inherits idx and gid and adds grade. It declares no constructor, so the
                /// string-parsing constructor of the base is not available on it.
                /// </summary>
                public class Monster : GameStart.Ack.Monster
                {
                    public int grade;
                }
            }
        };
    }

    /// <summary>
    /// The Req inherits every field of EFImmortalLinkStart.Req. The Ack has its own shape with
    /// lapTime, grade, slots and spirits.
    /// </summary>
    public class EFImmortalDetail
    {
        public class Req : EFImmortalLinkStart.Req
        {
        };
        public class Ack : AckBase
        {
            public int lapTime;
            public int grade;
            public List<Character> slots = new List<Character>();
            public List<long> spirits = new List<long>();

            public class Character : EFImmortalLinkStart.Req.Character
            {
                /// <summary>
                /// Has no initializer, so it is null unless set, unlike most lists in these
                /// messages.
                /// </summary>
                public List<long> skills;
            }
        };
	}
}
