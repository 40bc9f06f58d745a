/*
 * Drives an inventory panel with three tabs: item, jewel and spirit. Each tab button's click goes
 * to SelectTab, which reads the tab index from the button's GameObject name, hides every tab,
 * lights the chosen button and shows that tab's content. Tab content is created from a prefab
 * under the tab's root the first time it is needed, and is reused after that. The relay value
 * passed to Init picks the starting tab, so another panel can store a tab index before the
 * inventory is shown again.
 */
using UnityEngine;

public class InvenPanel : BasePanel {
	/// <summary>
	/// Index constants shared by TabButtonArr, TabRootArr and InvenTabListPrefArr, so all three
	/// arrays need TYPE_MAX entries in this order.
	/// </summary>
	public struct InvenType
	{
		public const int ITEM = 0;
		public const int JEWEL = 1;
		public const int SPIRIT = 2;

		public const int TYPE_MAX = 3;
	}

	#region INNER_DATA
	public GameObject[] TabButtonArr = null;
	public GameObject[] TabRootArr = null;
	public InvenTabBase[] InvenTabListPrefArr = null;

	int curInvenType = 0;
	InvenTabBase curInvenTabBase;
	#endregion

	#region Public_Method
	public override void Init( UI_PANEL panel, BaseUIRelayData data )
	{
		base.Init( panel, data );

		for( int i = 0; i < InvenType.TYPE_MAX; ++i )
		{
			UIEventListener.Get( TabButtonArr[ i ] ).onClick = SelectTab;
		}

		// A relay value must be a boxed int from 0 to 2, because it is cast to int here and then
		// indexes TabButtonArr.
		if( null != data.relayValue )
		{
				curInvenType = ( int )data.relayValue;
		}

		for( int i = 0; i < InvenType.TYPE_MAX; ++i )
		{
			GetInventTabObject( i ).SetActive( false );
			TabButtonOnOff( i, false );
		}

		SelectTab(TabButtonArr[ curInvenType ]);
	}

    public void CheckTabNewObj()
    {
        // Index 1 is the jewel tab, and its new marker follows Util.CheckJewelNewLabel.
        if (Util.CheckJewelNewLabel())
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(TabButtonArr[1], 0.8f, -70, 15, 0, false);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(TabButtonArr[1]);
        }
    }
	#endregion
	
	#region Local_Method
	void SelectTab( GameObject go )
	{
		// Button objects must be named "0", "1" and "2", since int.Parse turns the name into the
		// tab index.
		curInvenType = int.Parse( go.name );

		for( int i = 0; i < InvenType.TYPE_MAX; ++i )
		{
			GetInventTabObject( i ).SetActive( false );
			TabButtonOnOff( i, false );
		}
		
		TabButtonOnOff( curInvenType, true );

		curInvenTabBase = GetInventTabObject( curInvenType ).GetComponent<InvenTabBase>();
		curInvenTabBase.gameObject.SetActive( true );
		curInvenTabBase.Set( null );

        CheckTabNewObj();
	}
	
	GameObject GetInventTabObject( int invenType )
	{
		GameObject target = null;
		// On first use the prefab is instantiated and named with the index; later calls return the
		// existing first child.
		if( TabRootArr[ invenType ].transform.childCount == 0 )
		{
			target = NGUITools.AddChild( TabRootArr[ invenType ], InvenTabListPrefArr[ invenType ].gameObject );
			target.name = invenType.ToString();
		}
		else
		{
			target = TabRootArr[ invenType ].transform.GetChild( 0 ).gameObject;
		}

		return target;
	}
	
	void TabButtonOnOff( int invenType, bool isOn )
	{
		TabButtonArr[ invenType ].transform.Find( "OnGroup" ).gameObject.SetActive( isOn );
		TabButtonArr[ invenType ].transform.Find( "OffGroup" ).gameObject.SetActive( !isOn );
		if( isOn )
		{
			// Points the button's tween at the visible group's background, so hover and press
			// effects show on it.
			TabButtonArr[ invenType ].GetComponent<UIButton>().tweenTarget = TabButtonArr[ invenType ].transform.Find( "OnGroup/Background" ).gameObject;
		}
		else
		{
			TabButtonArr[ invenType ].GetComponent<UIButton>().tweenTarget = TabButtonArr[ invenType ].transform.Find( "OffGroup/Background" ).gameObject;
		}
	}
	#endregion
}
