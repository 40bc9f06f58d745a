/*
 * Shows one spirit's name, icon, main and sub stats, four awaken slots and a list of awaken
 * grades, and sends an awaken request for the slot and grade the user picks. Init reads the relay
 * array (mode, spirit, and in equip mode a character), then builds the three sections. Start
 * registers two event handlers, which Destroy removes. A slot event stores the chosen slot and
 * redraws the slots; a grade event sends the inventory or the equipped awaken request, depending
 * on the mode. Each response updates the shared net data, replaces the stored spirit and rebuilds
 * all three sections.
 */
using UnityEngine;

public class SpiritAwakePanel : BasePanel
{
	/// <summary>
	/// Mode values passed as the first relay element: AWAKE_EQUIP when the spirit is worn by a
	/// character, AWAKE_INVEN when it is not.
	/// </summary>
	public struct Type
	{
		public const int AWAKE_EQUIP = 1;
		public const int AWAKE_INVEN = 2;
	}
	
	/// <summary>
	/// -1 until Init reads the mode; with any value other than 1 or 2 the grade handler sends no
	/// request.
	/// </summary>
	int type = -1;
	
	public UILabel SpiritNameLabel;
	public GameObject SpiritSmallRoot;
	public GameObject CommonSpiritSmallPref;
	
	public UILabel MainStatTitleLabel;
	public UILabel MainStatLabel;
	public UILabel SubStatTitleLabel;
	public UILabel SubStatLabel;
	
	public GameObject InvenButton;
		
	public UILabel AwakeSlotTitleLabel;
	public UIGrid AwakeSlotGrid;
	public GameObject CommonSpiritAwakeSlotSimplePref;
	
	public UIGrid AwakeItemGrid;
	public GameObject commonSpiritAwakeItemPref;
	
	private WELVAVEX.Spirit selectSpiritInfo;
	/// <summary>
	/// Set only in equip mode; the equip request takes its character group from here.
	/// </summary>
	private WELVAVEX.Character equipCharacter;
		
	/// <summary>
	/// Zero-based index of the chosen awaken slot, -1 until a slot event arrives.
	/// </summary>
	private int selectSlotNum = -1;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		UIEventListener.Get(this.InvenButton).onClick = delegate(GameObject go) 
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, 2));
		};
		
		// Expected layout: [0] mode as a boxed int, [1] the spirit, [2] the character only in
		// equip mode; a non-int mode throws on the cast below.
		object[] datas = data.relayValue as object[];
		
		this.type = (int)datas[0];
		this.selectSpiritInfo = datas[1] as WELVAVEX.Spirit;
		if(this.type == (int)Type.AWAKE_EQUIP)
		{
			this.equipCharacter = datas[2] as WELVAVEX.Character;
		}
			
		// The inventory button is shown only in inventory mode.
		this.InvenButton.SetActive(this.type == (int)Type.AWAKE_INVEN);
		
		// All three read selectSpiritInfo, so it must be set before these calls.
		SetSpiritDesc();
		SetSpiritAwakeSlot();
		SetSpiritAwakeItems();
	}
	
	public override void Start()
	{
		base.Start();
		
		// Paired with the RemoveEvent calls in Destroy.
		EventListener.RegistEvent(new EventListener.OneParameterFunc(SpiritAwakePanelSelectSlot));
		EventListener.RegistEvent(new EventListener.OneParameterFunc(SpiritAwakePanelSelectAwake));		
	}
	
	public override void Destroy()
	{
		base.Destroy();
		
		EventListener.RemoveEvent(new EventListener.OneParameterFunc(SpiritAwakePanelSelectSlot));
		EventListener.RemoveEvent(new EventListener.OneParameterFunc(SpiritAwakePanelSelectAwake));		
	}
		
	private void SetSpiritDesc()
	{
		
		// Table row for the spirit's group and grade gives the name, grade and stat keys used
		// below.
		var descData = TableManager.GetSpiritByGroup_Grade(this.selectSpiritInfo.group, this.selectSpiritInfo.grade);
		
		this.SpiritNameLabel.text = descData.Name;
		this.SpiritNameLabel.gradientBottom = Util.GetSpiritNameColor(descData.Grade); 
		
		// The icon is created on the first call only; later calls just refresh child 0.
		if(this.SpiritSmallRoot.transform.childCount == 0)
		{
			NGUITools.AddChild(this.SpiritSmallRoot,  this.CommonSpiritSmallPref);
		}
		Common_SpiritSmall spiritSmall = this.SpiritSmallRoot.transform.GetChild(0).GetComponent<Common_SpiritSmall>();
		spiritSmall.SetData(this.selectSpiritInfo);
			
		this.MainStatTitleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Spirit_UI_24", true) + "[-]"; // 주속성:
		// The main stat string takes the spirit's level as well as group and grade; the sub stat
		// string below does not.
		this.MainStatLabel.text = "[EDDBA4] "+Util.GetSpiritDataMainString(descData.Main_Status, this.selectSpiritInfo.group, this.selectSpiritInfo.grade, this.selectSpiritInfo.level) + "[-]";
		this.SubStatTitleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Spirit_UI_25", true) + "[-]"; // 부속성:
		this.SubStatLabel.text = "[EDDBA4] "+Util.GetSpiritDataSubString(descData.Sub_Status, this.selectSpiritInfo.group, this.selectSpiritInfo.grade)+ "[-]"; 
	}
	
	
	private void SetSpiritAwakeSlot()
	{
		var descData = TableManager.GetSpiritByGroup_Grade(this.selectSpiritInfo.group, this.selectSpiritInfo.grade);
			 
		// Title text fills UI code Spirit_UI_35 with the grade label and the row's Awake_Slot
		// value.
		this.AwakeSlotTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Spirit_UI_35", false), Util.GetSpiritGradeLabel2(descData.Grade), descData.Awake_Slot);
		
		// Four slot widgets are created on the first call; later calls only refresh them.
		if(this.AwakeSlotGrid.GetChildList().Count == 0)
		{
			for(int i = 0; i < 4; ++i)
			{
				NGUITools.AddChild(this.AwakeSlotGrid.gameObject, this.CommonSpiritAwakeSlotSimplePref);
			}	
		}
		
		for(int i = 0; i < 4; ++i)
		{
			this.AwakeSlotGrid.GetChild(i).GetComponent<Common_SpiritAwakeSlotSimple>().Set(this.selectSpiritInfo, i);
			// Only the slot equal to selectSlotNum shows its check group; while it is -1 none do.
			this.AwakeSlotGrid.GetChild(i).GetComponent<Common_SpiritAwakeSlotSimple>().CheckGroup.SetActive(this.selectSlotNum == i);
		}
	}
	
	private void SetSpiritAwakeItems()
	{
		var descData = TableManager.GetSpiritByGroup_Grade(this.selectSpiritInfo.group, this.selectSpiritInfo.grade);
		
		if(this.AwakeItemGrid.GetChildList().Count == 0)
		{
			// One widget per awaken grade, with the count taken from the table.
			for(int i = 0; i < TableManager.GetMaxSpiritAwakeGrade(); ++i)
			{
				NGUITools.AddChild(this.AwakeItemGrid.gameObject, this.commonSpiritAwakeItemPref);
			}			
		}
		
		for(int i = 0; i < TableManager.GetMaxSpiritAwakeGrade(); ++i)
		{
			// Grades are listed from highest down: with a maximum of 5, child 0 gets grade 5 and
			// child 4 gets grade 1.
			this.AwakeItemGrid.GetChild(i).GetComponent<Common_SpiritAwakeItem>().Set(TableManager.GetMaxSpiritAwakeGrade() - i);
		}		
	}
	
	
	private void SpiritAwakePanelSelectSlot(object slotNum)
	{
		// The event payload must be a boxed int.
		this.selectSlotNum = (int)slotNum;
		
		SetSpiritAwakeSlot();
	}
	
	private void SpiritAwakePanelSelectAwake(object awakeGrade)
	{
		// No request is sent until a slot has been chosen.
		if(this.selectSlotNum == -1)
		{
			return;
		}
	
		if(this.type == Type.AWAKE_INVEN)
		{
			WELVAVEX.EFSpiritAwake.Req req = new WELVAVEX.EFSpiritAwake.Req();
				
			req.spiritGid = this.selectSpiritInfo.gid;
			// The request numbers slots from 1, so index 0 goes out as slot 1.
			req.slot = this.selectSlotNum + 1;
			req.awakeGrade = (int)awakeGrade;
			req.SetCallBack(InvenAwakeCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);			
		}
		else if(this.type == Type.AWAKE_EQUIP)
		{
			WELVAVEX.EFSpiritEquipAwake.Req req = new WELVAVEX.EFSpiritEquipAwake.Req();
			
			// Equip mode identifies the spirit by the wearing character's group, not by the spirit
			// gid.
			req.charGrp = this.equipCharacter.charGrp;
			req.slot = this.selectSlotNum + 1;
			req.awakeGrade = (int)awakeGrade;
			req.SetCallBack(EquipAwakeCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);		
		}
	}
	
	
	private void InvenAwakeCallback(string data)
	{
		// The response carries the updated spirit, the consumed items and the changed assets.
		WELVAVEX.EFSpiritAwake.Ack ack = NJson.Decode<WELVAVEX.EFSpiritAwake.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(ack.spirit, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(ack.costs);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(ack.assets, 0, 0, 0);
			
		// Replacing the stored spirit with the response copy makes the redraw show the new awaken
		// state.
		this.selectSpiritInfo = ack.spirit;
		
		SetSpiritDesc();
		SetSpiritAwakeSlot();
		SetSpiritAwakeItems();
	
		// Only the inventory path raises ShowSpiritInfoPanel; the equip callback does not.
		EventListener.TriggerEvent("ShowSpiritInfoPanel");
	}
	
	private void EquipAwakeCallback(string data)
	{
		WELVAVEX.EFSpiritEquipAwake.Ack ack = NJson.Decode<WELVAVEX.EFSpiritEquipAwake.Ack>(data);
		
		// The equip path stores the new spirit on the character instead of in the spirit list.
		Singleton<GameManager>.instance.NetdataManager.SetCharacterSpirit(ack.character.charGrp, ack.character.spirit);
		Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(ack.costs);			
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(ack.assets, 0, 0, 0);			
			
		this.selectSpiritInfo = ack.character.spirit;
		
		SetSpiritDesc();
		SetSpiritAwakeSlot();
		SetSpiritAwakeItems();
	}
	
	public override void OnEscape ()
	{
		base.OnEscape ();
		
		CloseClick();
	}	
	
}
