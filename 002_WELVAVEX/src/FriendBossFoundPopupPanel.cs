/*
 * Shows a popup for a found friend boss stage and sends the player to the friend boss main panel.
 * Init fills the labels, attribute icons and effect from the stage table. The click handler either
 * reloads through the loading screen or switches panels directly, depending on the app state.
 */
using UnityEngine;
using System;
using TextInterpretor;


public class FriendBossFoundPopupPanel : BasePanel
{
	public UILabel kTitleNoticeLabel;
	public UILabel kDungeonNameLabel;
	public UILabel kDungeonDescLabel;
	public UILabel kGotoRuinsDepotButtonLabel;
	public UISprite kInnerStatusSprite;
	public GameObject kEffRoot;
	public UISprite kAttributeSprite;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// relayValue is converted to a long stage ID. Zero or negative leaves the prefab's label
		// text as it is.
		long deckID = System.Convert.ToInt64(data.relayValue);
		if (deckID <= 0L)
			return;

		RowDataContainer.StageInfo.DataSegment sd = TableManager.GetStageInfoByStageID(deckID);
		if (null != sd)
		{
			kDungeonNameLabel.text = sd.StageName;
			// Each label's prefab text serves as the UI code key and is overwritten by the
			// formatted result. The description's placeholder receives the stage name.
			kGotoRuinsDepotButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode(kGotoRuinsDepotButtonLabel.text));
			kDungeonDescLabel.text = LDStringParser.Format(TableManager.ParseUICode(kDungeonDescLabel.text), sd.StageName);
			// StageOrder is cast to ATTRIBUTE to choose the attribute icon, the ruins icon and the
			// effect prefab name.
			Singleton<GameManager>.instance.UIManager.SetIcon(kAttributeSprite.atlas, kAttributeSprite, Util.GetAttributeIconName((ATTRIBUTE)sd.StageOrder));

			Singleton<GameManager>.instance.UIManager.SetIcon(kInnerStatusSprite, Util.GetRuinsAttributeIconName((ATTRIBUTE)sd.StageOrder));
			UIDirectionManager.ShowUIEff(kEffRoot, ResourceManager.LoadPrefap("UI/Effect/"+Util.GetRuinsAttributeEffName((ATTRIBUTE)sd.StageOrder)), Variable.GetVector3(0.0f, 0.0f, -100.0f), Vector3.zero, 1.0f, 10);
		}
	}


	public virtual void OnClick_MoveToRuinsDepot()
	{
		kEffRoot.SetActive(false);
		// During gameplay the target panel and account UID are reserved before the GameLoading
		// scene loads. They are applied after the lobby loads rather than shown at once.
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME)
		{
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.FRIENDBOSS_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.FRIENDBOSS_MAIN_PANEL, Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));
		}
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}
}
