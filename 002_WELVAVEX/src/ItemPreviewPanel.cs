/*
 * Fills a grid with preview cells of possible rewards. Each cell is a clone of
 * rewardCommon_ItemObj set up through Common_Item.SetCurrency. SetItemInfo adds one cell per call,
 * and SetStageItem feeds it a stage's soul stones, gold, experience, training tickets and items.
 * The three random box methods read table rows for a box item id, sort them by their Sorting
 * column and add smaller cells. They close the panel when the table has no rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPreviewPanel : BasePanel
{
	#region INNER_DATA
	public UISprite rewardScrollBg = null;
	public UIScrollView rewardScrollView = null;
	public UIGrid rewardGrid = null;
	public GameObject rewardCommon_ItemObj = null;

	public GameObject okButton = null;
	#endregion

	#region Public_Method
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init( panel, data );
	}

	/// <summary>
	/// Type picks the reward kind, Value the specific id and Count the amount. An optional name is
	/// applied to the cell.
	/// </summary>
	public virtual void SetItemInfo( int Type, int Value, int Count, string name = null )
	{
		GameObject col_Item_Obj = NGUITools.AddChild( rewardGrid.gameObject, rewardCommon_ItemObj );
		col_Item_Obj.transform.localScale = Vector3.one;
		if( name != null )
			col_Item_Obj.name = name;  //붙어있는 이펙트 강제정지를 위해 대표부가 이 Name 필요
		col_Item_Obj.GetComponent<Common_Item>().SetCurrency( Type, Count, Value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false );
		// For these kinds the switch overwrites the cell name with 001, 002 or 003, so a passed
		// name survives only for other kinds.
		switch( Type )
		{
		case ( int )LDEnum.ITEMS_REWARD_TYPE.GOLD:
			col_Item_Obj.name = string.Format( "{0:000}", 1 ) ;
			break;
		case ( int )LDEnum.ITEMS_REWARD_TYPE.SOUL_STONE:
			col_Item_Obj.name = string.Format( "{0:000}", 2 );
			break;
		case ( int )LDEnum.EF_ITEM_TYPE.RANKPOINT:
			col_Item_Obj.name = string.Format( "{0:000}", 3 );
			break;
		case ( int )LDEnum.MONEY.POINT_EXP:
		case ( int )LDEnum.EF_ITEM_TYPE.MASTERY_EXP:
			col_Item_Obj.name = string.Format( "{0:000}", 2 );
			break;
		};

		// Asks the grid to lay out again after the new child is added, then forces the cell's name
		// label to white.
		rewardGrid.repositionNow = true;
		col_Item_Obj.transform.FindChild("ItemRoot").FindChild("ItemNameGroup").FindChild("ItemNameLabel").GetComponent< UILabel >().color = Color.white;
	}

	public void SetStageItem( RowDataContainer.StageItem.DataSegment stageItemData )
	{
		for( int i = 0; i < stageItemData.SoulStone.Length; ++i )
		{
			// One cell per soul stone id, each with a count of 0.
			SetItemInfo( ( int )LDEnum.ITEMS_REWARD_TYPE.SOUL_STONE, stageItemData.SoulStone[ i ], 0, null );
		}
		
		// Gold, experience and tickets pass their amount as Count and 0 as Value, and each is
		// skipped when zero.
		if( 0 != stageItemData.Gold ) SetItemInfo( ( int )LDEnum.ITEMS_REWARD_TYPE.GOLD, 0, ( int )stageItemData.Gold, null );
		if( 0 != stageItemData.Exp ) SetItemInfo( ( int )LDEnum.ITEMS_REWARD_TYPE.HERO_EXP, 0, ( int )stageItemData.Exp, null );
		if( 0 != stageItemData.TrainingTicket ) SetItemInfo( ( int )LDEnum.ITEMS_REWARD_TYPE.SPIRIT_TICKET, 0, ( int )stageItemData.TrainingTicket, null );
		for( int i = 0; i < stageItemData.Item.Length; ++i )
		{
			if( stageItemData.Item[ i ] != 0 )
			{
				// Zero entries are skipped, and the array index becomes the cell name.
				SetItemInfo( ( int )LDEnum.ITEMS_REWARD_TYPE.ETC_ITEM, ( int )stageItemData.Item[ i ], 0, i.ToString() );
			}
		}
	}
	
	public void SetCharacterRandomBox( long Value )
	{
		//Set Data sorting
		List<RowDataContainer.Reward_Character.DataSegment> Reward_CharacterList = new List< RowDataContainer.Reward_Character.DataSegment >();
		Reward_CharacterList.Clear();
		Reward_CharacterList.AddRange( TableManager.GetRewardCharacterByItemID( Value ) );
		// An empty row set closes the panel before any cell is made.
		if( Reward_CharacterList.Count == 0 )
		{  //출력 아이템 정보가 없을시 패널 닫기.
			CloseClick();
			return;
		}
		// Rows are sorted ascending by Sorting, and cells are added in that order at 0.9 scale.
		Reward_CharacterList.Sort( ( x, y ) => { return x.Sorting.CompareTo( y.Sorting ); } );
		
		//SetData UI
		for( int i = 0; i < Reward_CharacterList.Count ; i++ )
		{
			GameObject col_Item_Obj = NGUITools.AddChild( rewardGrid.gameObject, rewardCommon_ItemObj );
			col_Item_Obj.transform.localScale = Vector3.one * 0.9f;
			col_Item_Obj.GetComponent<Common_Item>().SetCurrency( ( int )LDEnum.ITEMS_REWARD_TYPE.SOUL_STONE, 0, ( int )Reward_CharacterList[ i ].Value, ICON_SPRITE_SIZE.SMALL_SPRITE, false, false, false );
		}
	}
	
	public void SetJewelRandomBox( long Value )
	{
		//Set Data sorting
		List<RowDataContainer.Reward_Jewel.DataSegment> Reward_JewelList = new List<RowDataContainer.Reward_Jewel.DataSegment>();
		Reward_JewelList.Clear();
		Reward_JewelList.AddRange( TableManager.GetRewardJewelByItemID( Value ) );
		if( Reward_JewelList.Count == 0 )
		{  //출력 아이템 정보가 없을시 패널 닫기.
			CloseClick();
			return;
		}
		// Same flow as the character box, but with ETC_ITEM cells.
		Reward_JewelList.Sort( ( x, y ) => { return x.Sorting.CompareTo( y.Sorting ); } );
		
		//SetData UI
		for( int i = 0; i < Reward_JewelList.Count ; i++ )
		{
			GameObject col_Item_Obj = NGUITools.AddChild( rewardGrid.gameObject, rewardCommon_ItemObj );
			col_Item_Obj.transform.localScale = Vector3.one * 0.9f;
			col_Item_Obj.GetComponent<Common_Item>().SetCurrency( ( int )LDEnum.ITEMS_REWARD_TYPE.ETC_ITEM, 0, ( int )Reward_JewelList[ i ].Value, ICON_SPRITE_SIZE.SMALL_SPRITE, false, false, false );
		}
	}
	
	public void SetSpiritRandomBox( long Value )
	{
		//Set Data sorting
		List<RowDataContainer.Reward_Spirit.DataSegment> Reward_SpiritList = new List<RowDataContainer.Reward_Spirit.DataSegment>();
		Reward_SpiritList.Clear();
		Reward_SpiritList.AddRange( TableManager.GetRewardSpiritByItemID( Value ) );
		if( Reward_SpiritList.Count == 0 )
		{  //출력 아이템 정보가 없을시 패널 닫기.
			CloseClick();
			return;
		}
		// Same flow as the character box, but with SPIRIT cells.
		Reward_SpiritList.Sort( ( x, y ) => { return x.Sorting.CompareTo( y.Sorting ); } );
		
		//SetData UI
		for( int i = 0; i < Reward_SpiritList.Count ; i++ )
		{
			GameObject col_Item_Obj = NGUITools.AddChild( rewardGrid.gameObject, rewardCommon_ItemObj );
			col_Item_Obj.transform.localScale = Vector3.one * 0.9f;
			col_Item_Obj.GetComponent<Common_Item>().SetCurrency( ( int )LDEnum.ITEMS_REWARD_TYPE.SPIRIT, 0, ( int )Reward_SpiritList[ i ].Value, ICON_SPRITE_SIZE.SMALL_SPRITE, false, false, false );
		}
	}
	
	public override void OnEscape()
	{
		// Base escape handling runs first, then the panel closes.
		base.OnEscape();
		CloseClick();
	}
	#endregion
}
