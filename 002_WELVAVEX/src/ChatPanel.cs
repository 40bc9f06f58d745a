/*
 * Chat window with four tabs showing ChatManager's message lists in a wrap list, newest first.
 * Init adds the channel type tweens once, creates pooled rows, enables the clan tab by membership,
 * registers SetChannelID and RecvMessage as event handlers, and restores the saved draft.
 * RecvMessage copies the current tab's list. It then either jumps to the newest message or, when
 * the user has scrolled away, shows a latest-message popup. Sending trims and filters the text.
 * Destroy removes the handlers and saves the draft unless Hide already did.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatPanel : BasePanel
{
	/// <summary>
	/// Values index tabButton and must match the tab buttons' object names parsed in SelectTab; MAX
	/// sizes the array.
	/// </summary>
	private enum TAB
	{
		ALL = 0,
		NORMAL,
		CLAN,
		SYSTEM,
		MAX,
	}
	
	#region Public
	public GameObject ChangeChannelGroup;
	
	public GameObject chatPref;
	public GameObject chatListRoot;
	private EFUIWrapContent chatWrapContent;
	public UIScrollView chatScrollView;
	
	public GameObject[] tabButton = new GameObject[(int)TAB.MAX];

	public GameObject chatTypeButton;
	public GameObject[] chatTypeGroup;
	public UILabel channelLabel;

	public GameObject inputGroup;
	public UIInput ChatInput;
	public UIInput ChannelIDInput;
	#endregion
	
	#region Private
	private TAB curTab = TAB.ALL;
	
	public GameObject LatestMessageGroup;
	public GameObject LatestMeesageButton;
	
	public UILabel LatestNickLabel;
	public UILabel LatestMessageLabel;
	
	/// <summary>
	/// Scrolling is enabled only with more messages than this.
	/// </summary>
	private int minViewChatListCount = 12;
	/// <summary>
	/// Number of pooled row objects created on the first Init.
	/// </summary>
	private int minChatListCount = 15;
	public List<object> messageList = new List<object>();
	
	/// <summary>
	/// True while the newest message is in view; decides whether new messages reset the list or
	/// show the popup.
	/// </summary>
	private bool bFocusLatest = true;
	
	
	/// <summary>
	/// Set by Hide so Destroy does not save the draft a second time.
	/// </summary>
	private bool bSaveLastMsg = false;
	
	/// <summary>
	/// Guards the tween setup, since Init can run again on the same instance and would otherwise
	/// add duplicate components.
	/// </summary>
	private bool bTypeTweenInit = false;
	
	#endregion
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		LatestMessageGroup.SetActive(false);

		chatWrapContent = chatListRoot.GetComponent<EFUIWrapContent>();

		if (!bTypeTweenInit)
		for(int i = 0; i < chatTypeGroup.Length; ++i)
		{
			// Adds one toggle tween per type button to the shared button, only the first time. Each
			// tween slides its group out from the button's height or back again.
			UIPlayTween playTween = chatTypeButton.AddComponent<UIPlayTween>();
			playTween.playDirection = AnimationOrTween.Direction.Toggle;
			playTween.tweenTarget = chatTypeGroup[i];
			
			TweenPosition tweenPos = chatTypeGroup[i].AddComponent<TweenPosition>();
			tweenPos.to = chatTypeGroup[i].transform.localPosition;
			tweenPos.from = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x, chatTypeButton.transform.localPosition.y, chatTypeGroup[i].transform.localPosition.z);
			tweenPos.method = UITweener.Method.BounceOut;
			tweenPos.duration = 0.4f;
			tweenPos.enabled = false;
			
			// Starts each group collapsed at the button's height, including the parent's offset.
			chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x, chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y, chatTypeGroup[i].transform.localPosition.z);
		}
		bTypeTweenInit = true;
		
		// Rows and the bind callback are set up only when the list root is still empty.
		if (chatListRoot.transform.childCount == 0)
		{
			for (int i = 0; i < minChatListCount; ++i)
			{
				NGUITools.AddChild(chatListRoot, chatPref);
			}
			chatWrapContent.onInitializeItem = OnInitializeItem;
		}

		// The clan tab is clickable only with a nonzero clan gid and a clan grade other than 9 or
		// 0; SelectChannelType applies the same test.
		if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 &&
		    Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 9 && 
		    Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0)
		{
			tabButton[(int)TAB.CLAN].gameObject.collider.collider.enabled = true;
		}
		else
		{
			tabButton[(int)TAB.CLAN].gameObject.collider.collider.enabled = false;
		}
		
		SetCurTab(curTab);
		
		CheckGuildTabNewLabel();

		// Paired with RemoveEvent in Destroy.
		EventListener.RegistEvent(SetChannelID);
		EventListener.RegistEvent(RecvMessage);
		
		ChangeChannelGroup.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 10;
		
		SetChannelID();
		
		chatScrollView.onDragStarted = DragStart;
		chatScrollView.onStoppedMoving = SpringEnd;
		
		this.ChatInput.value = Singleton<GameManager>.instance.ChatManager.GetLastChatMsg();
		this.ChatInput.onKeyboardCanceled = OnKeyboardCanceled;
	}
	
	public void LatestMessageEnd()
	{
		LatestMessageGroup.SetActive(false);
	}
	
	public void SelectLatestButton()
	{
		bFocusLatest = true;
		LatestMessageGroup.SetActive(false);
		chatWrapContent.ResetClipping();
	}
	
	private void DragStart()
	{
		bFocusLatest = false;
	}
	
	/// <summary>
	/// Runs when scrolling stops; ignored while momentum remains. Focus counts as latest when any
	/// row is bound to realIndex 0, the newest message.
	/// </summary>
	private void SpringEnd()
	{
		if (chatScrollView.currentMomentum != Vector3.zero)
		{
			return;
		}
		
		bool isLatest = false;
		for (int i = 0; i < chatListRoot.transform.childCount; ++i)
		{
			if (chatWrapContent.GetRealindex(chatListRoot.transform.GetChild(i)) == 0)
			{
				isLatest = true;
				break;
			}
		}
		
		bFocusLatest = isLatest;
	}
	
	#region Chat

	private void SetChannelID()
	{
		ChannelIDInput.value = Singleton<GameManager>.instance.ChatManager.ChannelID.ToString();
	}
	
	/// <summary>
	/// Every tab change refocuses on the newest message. ALL reopens the type picker with the
	/// stored type, NORMAL and CLAN lock a fixed type, CLAN also clears the new-chat mark, and
	/// SYSTEM hides input without changing the type.
	/// </summary>
	private void SetCurTab(TAB tab)
	{
		curTab = tab;
		bFocusLatest = true;
		LatestMessageGroup.SetActive(false);
		
		switch(curTab)
		{
		case TAB.ALL:
			inputGroup.gameObject.SetActive(true);
			chatTypeButton.GetComponent<UIButton>().isEnabled = true;
			for(int i = 0; i < chatTypeGroup.Length; ++i)
			{
				chatTypeGroup[i].GetComponent<UIButton>().isEnabled = true;
				// Collapses the type groups back onto the button.
				chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x, chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y, chatTypeGroup[i].transform.localPosition.z);
			}
			SetChannelType(Singleton<GameManager>.instance.ChatManager.SendChatType);
			
			break;
		case TAB.NORMAL:
			inputGroup.gameObject.SetActive(true);
			chatTypeButton.GetComponent<UIButton>().isEnabled = false;
			for(int i = 0; i < chatTypeGroup.Length; ++i)
			{
				chatTypeGroup[i].GetComponent<UIButton>().isEnabled = false;
				chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x, chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y, chatTypeGroup[i].transform.localPosition.z);
			}
			SetChannelType((int)CHAT_CHANNEL_TYPE.NORMAL_EFCHANNEL);
			break;
		case TAB.CLAN:
			inputGroup.gameObject.SetActive(true);
			chatTypeButton.GetComponent<UIButton>().isEnabled = false;
			for(int i = 0; i < chatTypeGroup.Length; ++i)
			{
				chatTypeGroup[i].GetComponent<UIButton>().isEnabled = false;
				chatTypeGroup[i].transform.localPosition = Variable.GetVector3(chatTypeGroup[i].transform.localPosition.x, chatTypeButton.transform.parent.transform.localPosition.y + chatTypeButton.transform.localPosition.y, chatTypeGroup[i].transform.localPosition.z);
			}
			SetChannelType((int)CHAT_CHANNEL_TYPE.CLAN_EFCHANNEL);
			Singleton<GameManager>.instance.ChatManager.newGuildChat = false;
			CheckGuildTabNewLabel();
			EventListener.TriggerEvent("UpdateChatInfo");
			break;
		case TAB.SYSTEM:
			inputGroup.gameObject.SetActive(false);
			break;
		}
		
		RecvMessage();
		
	}
	
	/// <summary>
	/// Copies the tab's list so the shown rows change only on the next call.
	/// </summary>
	private void RecvMessage()
	{
		switch (curTab)
		{
		case TAB.ALL:
			messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageAllList);
			break;
		case TAB.NORMAL:
			messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageNormalList);
			break;
		case TAB.CLAN:
			messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageClanList);
			break;
		case TAB.SYSTEM:
			messageList = new List<object>(Singleton<GameManager>.instance.ChatManager.messageSystemList);
			break;
		default :
			messageList.Clear();
			break;
		}
		
		chatWrapContent.SetMinMaxIndex(messageList.Count);
		// Not focused: rows stay where they are and the popup shows the newest entry, the list's
		// last element.
		if (bFocusLatest == true)
		{
			chatWrapContent.UpdateChildren();
			chatWrapContent.ResetClipping();
		}
		else
		{
			LatestMessageGroup.SetActive(true);
			LatestMeesageButton.GetComponent<TweenPosition>().ResetToBeginning();
			LatestMeesageButton.GetComponent<TweenPosition>().enabled = true;
			
			LatestNickLabel.text = Util.GetChatNickMessage(messageList[messageList.Count - 1]);
			LatestMessageLabel.text = Util.GetEncodingChatMessage(messageList[messageList.Count - 1]);
		}
		
		chatScrollView.enabled = messageList.Count > minViewChatListCount;
	}
	
	/// <summary>
	/// realIndex counts back from the end: with 20 messages, realIndex 0 shows element 19 and 19
	/// shows element 0; indexes past the count get an empty row and null data.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (realIndex < messageList.Count)
		{
			go.GetComponent<Common_ChatLabel>().SetChat(messageList[messageList.Count - 1 - realIndex]);
			go.GetComponent<ExtraObjectScript>().data = messageList[messageList.Count - 1 - realIndex];
		}
		else
		{
			go.GetComponent<Common_ChatLabel>().SetEmtpy();
			go.GetComponent<ExtraObjectScript>().data = null;
		}
		// Deactivating then reactivating makes the row's components run OnDisable and OnEnable
		// again.
		go.SetActive(false);
		go.SetActive(true);
	}
	
	public void SetChatType(int chatType)
	{
		SetChannelType(chatType);
		inputGroup.gameObject.SetActive(true);
	}
	
	public void SelectTab(GameObject go)
	{
		SetCurTab((TAB)int.Parse(go.name));
	}
	
	public void SelectSend()
	{
		if (this.ChatInput.value != string.Empty)
		{
			// Only with debug logging on, "/OpenUrl a" or "/OpenUrl a b" opens the web view panel
			// with one or two arguments; the text is still sent afterwards.
			if (Debug.IsPrintLog)
			{
				if (this.ChatInput.value[0] == '/')
				{
					string chatMsg = this.ChatInput.value.Substring(1, this.ChatInput.value.Length - 1);
					string[] chatSplit = chatMsg.Split(' ');
					if (chatSplit.Length > 1)
					{
						if (chatSplit[0] == "OpenUrl")
						{
							if (chatSplit.Length > 2)
							{
								Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.WEB_VIEW_PANEL, new BaseUIRelayData(UI_PANEL.WEB_VIEW_PANEL, new object[]{chatSplit[1], chatSplit[2]}));
							}
							else
							{
								Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.WEB_VIEW_PANEL, new BaseUIRelayData(UI_PANEL.WEB_VIEW_PANEL, chatSplit[1]));
							}
						}
					}
				}
			}
			
			

			// Cut to CHAT_LENGTH_MAX characters before filtering prohibited words.
			if (this.ChatInput.value.Length > TableManager.GetFixCByParameter("CHAT_LENGTH_MAX").Value)
			{
				this.ChatInput.value = this.ChatInput.value.Substring(0, (int)TableManager.GetFixCByParameter("CHAT_LENGTH_MAX").Value);
			}
			
			Singleton<GameManager>.instance.ChatManager.SendEFChannelMessage(TableManager.ParseProhibitByApply(this.ChatInput.value, PROHIBIT.PROHIBIT_CHAT));
			this.ChatInput.value = string.Empty;
			
			// The input is cleared first, so the stored draft becomes empty.
			Singleton<GameManager>.instance.ChatManager.SetLastChatMsg(this.ChatInput.value);
		}
	}

	private void OnKeyboardCanceled(string str)
	{
		// A null result keeps the current input text.
		if (str == null)
			return;
		
		this.ChatInput.value = str;
	}
	
	public void SelectChangeChannel()
	{
		// Sends a change only for a non-empty ID that differs from the current channel.
		if (ChannelIDInput.value != string.Empty &&  
		    ChannelIDInput.value != Singleton<GameManager>.instance.ChatManager.ChannelID.ToString())
		{
			Singleton<GameManager>.instance.ChatManager.SendEFChangeChannel(ChannelIDInput.value);
		}
	}
	
	public void SelectChannelType(GameObject go)
	{
		// Clicking the type button plays its toggle tweens, collapsing the type groups.
		chatTypeButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		
		if (int.Parse(go.name) == (int)CHAT_CHANNEL_TYPE.NORMAL_EFCHANNEL ||
		    (int.Parse(go.name) == (int)CHAT_CHANNEL_TYPE.CLAN_EFCHANNEL &&
		     Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 &&
		     Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 9 && 
		     Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0))
		{
			SetChannelType(int.Parse(go.name));
		}
	}
	
	public void SetChannelType(int type)
	{

		Singleton<GameManager>.instance.ChatManager.SetSendChatType(type);
		UpdateChannelTypeButton(type);

	}
	
	private void UpdateChannelTypeButton(int type)
	{
		chatTypeButton.GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(type);
		chatTypeButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(type);
		// Text code is "Chatting_UI_" plus type + 3, so type 1 reads "Chatting_UI_4".
		chatTypeButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Chatting_UI_" + (type + 3).ToString(), true);
		
		UpdateChannelTypeGroupButton(type);
	}
	
	/// <summary>
	/// Numbers the group buttons from 1 upward, skipping currentType. With two buttons, type 2
	/// gives 1 and 3 and type 1 gives 2 and 3. Each button's name is set to its number so
	/// SelectChannelType can parse it.
	/// </summary>
	private void UpdateChannelTypeGroupButton(int currentType)
	{
		int buttonType = 0;
		for(int i = 0; i < chatTypeGroup.Length; ++i)
		{
			if (buttonType + 1 == currentType)
			{
				buttonType += 2;
			}
			else
			{
				buttonType++;
			}
			
			chatTypeGroup[i].name = buttonType.ToString();
			chatTypeGroup[i].GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(buttonType);
			chatTypeGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(buttonType);
			chatTypeGroup[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Chatting_UI_" + (buttonType + 3).ToString(), true);
		}
	}
	#endregion
	
	private void CheckGuildTabNewLabel()
	{
		if (Singleton<GameManager>.instance.ChatManager.newGuildChat == true)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.CLAN], 1f, 
			                                                -60, 20, 0, false);
		}
		else 
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.CLAN]);
		}
	}
	
	/// <summary>
	/// The draft is saved only if Hide has not already done so and GameManager still exists.
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(SetChannelID);
		EventListener.RemoveEvent(RecvMessage);

		if (!bSaveLastMsg && Singleton<GameManager>.instance != null)
		{
			Singleton<GameManager>.instance.ChatManager.SetLastChatMsg(this.ChatInput.value);
		}
	}

	public override void Hide()
	{
		base.Hide();
		bSaveLastMsg = true;
		Singleton<GameManager>.instance.ChatManager.SetLastChatMsg(this.ChatInput.value);
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}

}
