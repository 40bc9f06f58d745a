/*
 * Drives one face-down reward card in a lucky-box result. SetItem stores the reward and builds its
 * icon under a hidden root. SetDelyReady or SetReadyEffect plays the ready effect and, 0.3 s
 * later, a grade glow chosen from the reward type, after which the card calls ReadyAction and
 * starts taking clicks. SelectHideCard plays the open effect and, another 0.3 s on, reveals the
 * icon, swaps in the matching open glow and calls OpenAction. Crystal and jewel assets instead
 * hand off to the get-direction UI and call OpenAction only when AllHideGetDirection fires, with
 * ResultData and bReady carrying the state along this path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELVAVEX;

public class LuckyBoxResultItem : MonoBehaviour
{
	public GameObject		HideObj;
	public GameObject		ResultItemRoot;
	public GameObject		CommonItemObj;
	public GameObject		WaitEffectRoot;
	public GameObject		OpenEffect;
	/// <summary>
	/// Both lists are indexed by grade tier 0, 1 or 2, and each needs at least three entries
	/// because crystal and jewel assets use index 2.
	/// </summary>
	public List<GameObject>	GradeEffect;
	public List<GameObject>	GradeReadyEffect;
	public GameObject		ReadyEffect;
	
	/// <summary>
	/// The reward shown by this card. Its type, one of GameReward.CItem, Asset, Jewel,
	/// GameReward.Energy or GameReward.SanctumTicket, selects both how the icon is set up and which
	/// glow tier is used.
	/// </summary>
	object	ResultData;
	/// <summary>
	/// Callbacks set by the owning panel: ReadyAction fires once the wait glow is up, and
	/// OpenAction fires once the reveal has finished.
	/// </summary>
	public System.Action	OpenAction;
	public System.Action	ReadyAction;

	/// <summary>
	/// Set only at the end of SetWaitEffect; until then SelectHideCard ignores clicks.
	/// </summary>
	bool	bReady = false;
	
	public AudioClip		CreateSound;
	public AudioClip		OpenSound;
	public void SetItem(object Data)
	{
		ResultData = Data;

		// The card back stays visible and the result icon stays hidden until SetDelayOpenAction
		// swaps them.
		HideObj.SetActive(true);
		ResultItemRoot.SetActive(false);
		// Types outside the branches below still get this child, but no info is set on it.
		GameObject newObj = NGUITools.AddChild(ResultItemRoot, CommonItemObj);
		
		if (ResultData is GameReward.CItem)
		{
			newObj.GetComponent<Common_Item>().SetCItemInfo(ResultData as GameReward.CItem);
		}
		else if (ResultData is Asset)
		{
			newObj.GetComponent<Common_Item>().SetAssetInfo(ResultData as Asset, ICON_SPRITE_SIZE.SMALL_SPRITE);
		}
		else if (ResultData is Jewel)
		{
			newObj.GetComponent<Common_Item>().SetJewelInfo(ResultData as Jewel);
		}
		else if (ResultData is GameReward.Energy)
		{
			// Energy and sanctum tickets go through SetCurrency with their count and a medium
			// icon, unlike assets, which use the small icon.
			newObj.GetComponent<Common_Item>().SetCurrency((int)CONTENTS_TYPE.ENERGY, (ResultData as GameReward.Energy).count, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
		}
		else if (ResultData is GameReward.SanctumTicket)
		{
			newObj.GetComponent<Common_Item>().SetCurrency((int)CONTENTS_TYPE.SANCTUM_TICKET, (ResultData as GameReward.SanctumTicket).count, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
		}
	}

	//건지고 다음을 건지기 까지의 딜레이를 요청함
	public void SetDelyReady(float fDelayTime)
	{
		// The panel passes 0.3 s times the card's position plus one, so the ready effect starts
		// just as that card's fly-in tween ends.
		StartCoroutine(SetDelayReadyEffect(fDelayTime));
	}

	IEnumerator SetDelayReadyEffect(float DelayTime)
	{
		yield return new WaitForSeconds(DelayTime);
		if(CreateSound != null)
		{
			NGUITools.PlaySound(CreateSound);
		}
		SetReadyEffect();
	}
	//건지는 준비 이펙트설정함수
	public void SetReadyEffect()
	{
		// The ready effect is parented to the card itself rather than to WaitEffectRoot, so
		// RemoveAllChild in SetWaitEffect leaves it in place.
		NGUITools.AddChild(gameObject, ReadyEffect);
		//건지는 대기 이펙트는 0.3초 늦게 출바
		StartCoroutine(SetDelayWaitEffect());
	}

	IEnumerator SetDelayWaitEffect()
	{
		yield return new WaitForSeconds(0.3f);
		SetWaitEffect();
	}

	public void SetWaitEffect()
	{
		// Clears any earlier glow so that only one grade effect sits under the root.
		NGUITools.RemoveAllChild(WaitEffectRoot);

		// Assets use tier 2 for crystal or jewel, tier 1 for mileage and tier 0 for any other
		// currency.
		if (ResultData is Asset)
		{
			Asset	assetInfo = ResultData as Asset;
			// An INVEN_ADD_TYPE value is compared against the currency field here. This is the
			// same test used when the card opens, so the ready glow and the opening glow stay
			// matched.
			if (assetInfo.currency == (int)CONTENTS_TYPE.CRYSTAL ||
			    assetInfo.currency == INVEN_ADD_TYPE.JEWEL)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[2]);
			}
			else if (assetInfo.currency == (int)CONTENTS_TYPE.MILEAGE)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[1]);
			}
			else
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
			}
		}
		else if (ResultData is GameReward.CItem)
		{
			GameReward.CItem	itemInfo = ResultData as GameReward.CItem;
			RowDataContainer.ItemList.DataSegment	itemData = TableManager.GetItemListByItemID(itemInfo.idx);
			// An item reaches tier 1 when its table ItemSubType is at least the
			// HIGH_GRADE_VISUALIZATION value. For example, with that value at 4, subtype 4 or 5
			// gets tier 1 and subtype 3 gets tier 0. An item missing from the table falls back to
			// tier 0.
			if (itemData != null &&
			    itemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[1]);
			}
			else
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
			}
		}
		else if (ResultData is Jewel)
		{
			Jewel	jewelInfo = ResultData as Jewel;
			RowDataContainer.ItemList.DataSegment	itemData = TableManager.GetItemListByItemID(jewelInfo.idx);
			if (itemData != null &&
			    itemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[1]);
			}
			else
			{
				NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
			}
		}
		else
		{
			// Energy, sanctum tickets and any other type use tier 0.
			NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
		}
		// ReadyAction runs before bReady is set. The panel counts these calls to know when every
		// card can be opened.
		if (ReadyAction != null)
		{	
			ReadyAction();
		}
		bReady = true;
	}

	//클릭했으때 처리
	public void SelectHideCard()
	{
		//준비안되면 클릭 못함.
		if (false == bReady)
		{
			return;
		}
		
		// The input block stays up through the 0.3 s delay and is lifted in SetDelayOpenAction on
		// every path.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
		
		//집는 소리 출바
		if (OpenSound != null)
		{
			NGUITools.PlaySound(OpenSound);
		}
		//집는 이펙트 출바
		NGUITools.AddChild(gameObject, OpenEffect);
		
		//건지는 이펙트 출바와 동시에 건지는 양필판 변경후 연출을 시작
		StartCoroutine(SetDelayOpenAction());
	}
	
	IEnumerator SetDelayOpenAction()
	{
		// The 0.3 s wait lets the open effect play before the card back disappears.
		yield return new WaitForSeconds(0.3f);
		//건지는 UI 활성화
		HideObj.SetActive(false);
		ResultItemRoot.SetActive(true);
		//웨이팅 이펙트 제거 후 귓템이면 적용, 아니면 일반 문구 
		NGUITools.RemoveAllChild(WaitEffectRoot);
		// Tiers are chosen exactly as in SetWaitEffect, but the effect is taken from GradeEffect
		// instead of GradeReadyEffect.
		if (ResultData is Asset)
		{
			Asset	assetInfo = ResultData as Asset;
			if (assetInfo.currency == (int)CONTENTS_TYPE.CRYSTAL ||
			    assetInfo.currency == INVEN_ADD_TYPE.JEWEL)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[2]);
			}
			else if (assetInfo.currency == (int)CONTENTS_TYPE.MILEAGE)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[1]);
			}
			else
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
			}
		}
		else if (ResultData is GameReward.CItem)
		{
			GameReward.CItem itemInfo = ResultData as GameReward.CItem;
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(itemInfo.idx);
			if (itemData != null &&
			    itemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[1]);
			}
			else
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
			}
		}
		else if (ResultData is Jewel)
		{
			Jewel jewelInfo = ResultData as Jewel;
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(jewelInfo.idx);
			if (itemData != null &&
			    itemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[1]);
			}
			else
			{
				NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
			}
		}
		else
		{
			NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
		}

		// Crystal and jewel rewards defer OpenAction. Input is unblocked, AllHideGetDirection is
		// registered before the get-direction UI is requested, and the UI group is switched for
		// it.
		if (ResultData is Asset)
		{
			Asset	assetInfo = ResultData as Asset;

			if (assetInfo.currency == (int)CONTENTS_TYPE.CRYSTAL ||
			    assetInfo.currency == INVEN_ADD_TYPE.JEWEL)
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
				EventListener.RegistEvent(AllHideGetDirection);
				Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
				Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(assetInfo);
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
				if (OpenAction != null)
				{
					OpenAction();
				}
			}
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
			if (OpenAction != null)
			{
				OpenAction();
			}
		}
	}

	//재화 겟 디렉션에서 다 숨겼을때 처리
	public void AllHideGetDirection()
	{
		// Switches back to the lucky shop UI group that SetDelayOpenAction left, then unregisters
		// itself so later events don't reach this card. The OpenAction call that follows completes
		// the deferred open, keeping the panel's OpenCount in step.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetLuckyShopGroup");
		EventListener.RemoveEvent(AllHideGetDirection);
		if(OpenAction != null)
		{
			OpenAction();
		}
	}
}
