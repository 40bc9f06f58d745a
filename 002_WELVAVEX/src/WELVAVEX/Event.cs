using System;
using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Event bundle; maps noted as keyed by longs are held with string keys, as JSON object keys
	/// are strings.
	/// </summary>
	public class Event {
		public long /* int64 */ version;	/// Version
		public Dictionary<string, Item> data = new Dictionary<string, Item>();	/// Map<Long, Item>
		public Dictionary<string, Dictionary<string, string>> language = new Dictionary<string, Dictionary<string, string>>();	/// Map<String, Map<String, String>>
		public Dictionary<string, PopUp> popUp = new Dictionary<string, PopUp>();	/// Map<Long, PopUp>
		public Dictionary<string, Dictionary<string, Dictionary<string, string>>> urls = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();	/// Map<String, Map<String, Map<String, String>>>

		public class Item {
			public long /* int64 */ idx;	/// Index
			public string /* String */ title;	/// Title
			public string /* String */ domain;	/// Domain
			public int /* int32 */ serverGroup;	/// ServerGroup
			public int /* int32 */ joinType;	/// JoinType
			public int /* int32 */ ttl;	/// TTL
			public int /* int32 */ uiType;	/// UIType
			public Desc desc;	/// Desc
			public Date date = new Date();	/// Date
			/// <summary>
			/// Conditions nested in two string-keyed levels.
			/// </summary>
			public Dictionary<string, Dictionary<string, Cond>> conditions = new Dictionary<string, Dictionary<string, Cond>>();	/// Map<String, Map<String, Cond>>
			public List<Reward> lastRewards = new List<Reward>();	/// List<Reward>

			public class Desc {
				public string /* String */ ImageFile;   /// NOTICE ImageFile
                public string /* String */ ImageIdx;   /// NOTICE ImageIdx
				public string /* String */ EventDesc;   /// NOTICE EventDesc
				public int /* int32 */ DirectionType;   /// NOTICE Direction
				public string /* String */ DirectionValue;   /// NOTICE Direction Value
				public string /* String */ DirectionValue2;   /// NOTICE Direction Value2
                public string /* String */ URL_IDX;   /// NOTICE URL Idx
                public string /* String */ URL;   /// NOTICE URL
			}

			public class Cond {
				public int /* int32 */ num;	/// Num
				public int /* int32 */ idx;	/// Index
				public int /* int32 */ seqNo;	/// SeqNo
				public int /* int32 */ category;	/// Category
				public long /* int64 */ type1;	/// Type1
				public long /* int64 */ type2;	/// Type2
				public long /* int64 */ type3;	/// Type3
				public int /* int32 */ thresholdValue;	/// ThresholdValue
				public int /* int32 */ rewardType;	/// RewardType
				public int /* int32 */ rewardValue;	/// RewardValue
				public string /* String */ condDesc;	/// CondDescription

				public int /* int32 */ DirectionType;   /// NOTICE Direction
				public string /* String */ DirectionValue;   /// NOTICE Direction Value
				public string /* String */ DirectionValue2;   /// NOTICE Direction Value2
				public string /* String */ URL_IDX;   /// NOTICE URL Idx
				public List<Reward> rewards = new List<Reward>();	/// Cond Rewards			
			}
		}

		public class Date {
			public DateTime /* Timestamp */ expose;	/// 노출시작
			public DateTime /* Timestamp */ start;	/// 이벤트 시작
			public DateTime /* Timestamp */ end;	/// 이벤트 종료
		}

		/// <summary>
		/// Wrapper holding a list of rewards.
		/// </summary>
		public class Ary {
			public List<Reward> iList = new List<Reward>();	/// Item 리스트		
		}			

		/// <summary>
		/// A single reward with an optional VIP range and an expiry rule.
		/// </summary>
		public class Reward {
			public int /* int32 */ type;	/// 보상타입
			public int /* int32 */ value;	/// 보상 value

			public int /* int32 */ count;

			public string msgCode;

			public Vip vip = new Vip();	/// Reward Vip
			public Expire expire = new Expire();	/// Reward Expire

			public class Expire {
				public int /* int32 */ type;	/// Type
				public int /* int32 */ period;	/// Period
				public DateTime /* Timestamp */ date;	/// Date
			}

			public class Vip {
				public int /* int32 */ from;	/// From
				public int /* int32 */ to;	/// To
			}
		}

		/// <summary>
		/// Notice popup shown between BeginDate and EndDate.
		/// </summary>
		public class PopUp {
			public int /* int32 */ Index;   /// NOTICE Index

			public string /* String */ PopupMessage;   /// NOTICE PopupMessage

			public int /* int32 */ Type;   /// NOTICE Type

			public int /* int32 */ Available;   /// NOTICE Available

			public DateTime /* Timestamp */ BeginDate;   /// NOTICE BeginDate

			public DateTime /* Timestamp */ EndDate;   /// NOTICE EndDate

			public string /* String */ Domain;

			public int /* int32 */ ServerGroup;   /// NOTICE ServerGroup

			public string /* String */ Image;   /// NOTICE Image

			public string /* String */ ImageIdx;   /// NOTICE ImageIdx

			public string /* String */ URL;   /// NOTICE URL

			public int /* int32 */ DirectionType;   /// NOTICE Direction
			public string /* String */ DirectionValue;   /// NOTICE Direction Value
			public string /* String */ DirectionValue2;   /// NOTICE Direction Value2
			public string /* String */ URL_IDX;   /// NOTICE URL Idx

			public int /* int32 */ Condition;   /// NOTICE Condition

			public long /* int64 */ ConditionValue;   /// NOTICE ConditionValue
		}

	}
}
