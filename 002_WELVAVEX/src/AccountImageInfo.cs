/*
 * Drives the profile-image tab. It lists every account image from the table data in a recycled
 * wrap list and marks which ones the player owns, then lists every background colour in a grid.
 * Awake loads both tables, counts the owned images and picks the current one; SetAccountImageInfo
 * must then be called to focus the list and build the colour grid. A click in either list updates
 * its selection index and repaints the other list, so image previews show the chosen colour and
 * colour swatches show the chosen image. OkClick sends both choices to the game server, and the
 * reply is stored and broadcast.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RowDataContainer;

public class AccountImageInfo : MonoBehaviour
{    
    // 계정 이미지
    public EFUIWrapContent accImgWrapContent;   // 계정 이미지 리스트
    /// <summary>
    /// Prefab cloned both for the pooled image items and for the colour swatches, so both lists are
    /// driven through the same Common_AccountImage component.
    /// </summary>
    public GameObject common_AccountImageObj;   // 계정 이미지 하나
    // 계정 배경색
    public UIScrollView accountBgScrollView;    // 계정 배경 색상 리스트
    public UIGrid accountBgGrid;                // 계정 배경 색상 테이블
    // 조건 카운팅
    public UILabel countLabel;                  // 계정 이미지 카운팅
    // 적용 버튼
    public GameObject okButton;                 // 계정 이미지 적용 버튼

    // 계정 이미지 리스트
    private List<Account_Image.DataSegment> accImgDataList = new List<Account_Image.DataSegment>();  // 계정 이미지 데이터
    /// <summary>
    /// Position in accImgDataList, not the table Index; -1 means no image is selected, which
    /// OkClick sends as idx 0.
    /// </summary>
    private int selectListIndex = -1;                                                               // 계정 이미지 선택 인덱스
    
    private List<Account_BGColor.DataSegment> accBGColorDataList = new List<Account_BGColor.DataSegment>();    // 계정 배경색 데이터
    /// <summary>
    /// Position in accBGColorDataList; -1 means no colour is selected, which is sent as bg 0 and
    /// shown as colour 0 on the image items.
    /// </summary>
    private int selectBGColorIndex = -1;                                                                        // 계정 배경색 선택 인덱스

    //=========================================================================================================
    void Awake()
    {
        UIEventListener.Get(okButton).onClick = OkClick;

        accImgDataList.Clear();
        accImgDataList.AddRange(TableManager.GetAccountImgTotalList());

        accBGColorDataList.Clear();
        accBGColorDataList.AddRange(TableManager.GetAccountBgColorTotalList());

        // An image counts as owned when the character looked up by its Value1 exists with a
        // nonzero grade. The current profile image is found by matching the table Index to the
        // stored delegatee idx, and the first entry is used when nothing matches.
        int count = 0;
        for (int i = 0; i < accImgDataList.Count; i++)
        {
            WELVAVEX.Character session = Singleton<GameManager>.instance.NetdataManager.GetCharacter(accImgDataList[i].Value1);
            if (session != null && session.grade != 0)
                count++;

            if (accImgDataList[i].Index == Singleton<GameManager>.instance.NetdataManager.GetDelegatee().idx)
                selectListIndex = i;
        }

        if (selectListIndex == -1)
            selectListIndex = 0;

        Util.RemoveAllChild(accImgWrapContent.gameObject);
        // Only 18 item objects are made. The wrap content recycles them and calls
        // OnInitializeItemAccImg with the real data index, so the list can hold more entries than
        // objects. Each object starts with the stored background colour.
        for (int i = 0; i < 18; i++)
        {
            GameObject go = NGUITools.AddChild(accImgWrapContent.gameObject, common_AccountImageObj);
            go.GetComponent<Common_AccountImage>().SetBgColor(Singleton<GameManager>.instance.NetdataManager.GetDelegatee().bg);
            UIEventListener.Get(go).onClick = AccountImageClick;
        }

        accImgWrapContent.onInitializeItem = this.OnInitializeItemAccImg;
        // Bounds scrolling to the number of table entries; for example, 40 images scroll across 40
        // slots using the same 18 objects.
        accImgWrapContent.SetMinMaxIndex(accImgDataList.Count);

        // Shows owned over total; for example, 5 owned out of 40 gives "5  /  40".
        countLabel.text = count.ToString() + "  /  " + accImgDataList.Count.ToString();
    }

    /// <summary>
    /// Called each time the image tab is shown, after Awake has filled the lists and
    /// selectListIndex.
    /// </summary>
    public void SetAccountImageInfo()
    {
        UpdateAccImgWrapContent();
        UpdateAccBgScrollView();
    }

    private void UpdateAccImgWrapContent()
    {
        if (selectListIndex != -1)
        {
            accImgWrapContent.SetFocus(selectListIndex);
        }
    }

    //=========================================================================================================
    private void OnInitializeItemAccImg(GameObject go, int wrapIndex, int realIndex)
    {
        // Recycled objects past the end of the data are hidden. Unowned images get the not-owned
        // look, and owned ones carry a selection mark when realIndex is the selected position.
        if (accImgDataList.Count > realIndex)
        {
            go.SetActive(true);

            WELVAVEX.Character session = Singleton<GameManager>.instance.NetdataManager.GetCharacter(accImgDataList[realIndex].Value1);
            if (session == null || session.grade == 0)
            {
                go.GetComponent<Common_AccountImage>().SetNoneHas(accImgDataList[realIndex].Index);
            }
            else
            {
                go.GetComponent<Common_AccountImage>().Set(accImgDataList[realIndex].Index, selectListIndex == realIndex);
            }            
        }
        else
            go.SetActive(false);
    }

    private void AccountImageClick(GameObject go)
    {
        Common_AccountImage select = go.GetComponent<Common_AccountImage>();
        // A click on an item already marked selected, or on an image whose character is missing or
        // has grade 0, changes nothing.
        if (select.isSelectOn == true)
            return;

        WELVAVEX.Character session = Singleton<GameManager>.instance.NetdataManager.GetCharacter(select.GetCharGroupIdx());
        if (session == null || session.grade == 0)
        {
            return;
        }
  
        // 선택된 아이템 이라면 해제
        if (selectListIndex != -1 && accImgDataList[selectListIndex].Value1 == select.GetCharGroupIdx())
        {
            selectListIndex = -1;
        }
        else
        {
            // 선택한 아이템의 인덱스 구함
            for (int i = 0; i < accImgDataList.Count; i++)
            {
                // Matching goes by Value1, the same value GetCharGroupIdx returns, so if two
                // entries share that value the first one wins.
                if (select.GetCharGroupIdx() == accImgDataList[i].Value1)
                {
                    selectListIndex = i;
                    break;
                }
            }
        }

        // 선택된 아이템의 선택 상태 갱신
        for (int i = 0; i < accImgWrapContent.transform.childCount; i++)
        {
            // Every pooled child is repainted, visible or not, because the recycled objects carry
            // their own selection state.
            Common_AccountImage tmp = accImgWrapContent.transform.GetChild(i).GetComponent<Common_AccountImage>();

            tmp.UpdateSelectSprite(selectListIndex != -1 && accImgDataList[selectListIndex].Value1 == tmp.GetCharGroupIdx());
        }

        // 선택된 이미지가 있다면 배경색 목록을 그 이미지로 갱신
        if (selectListIndex != -1)
        {
            // Swatches show the selected image over their own colour and keep their check mark
            // only for the chosen colour. With no image selected, they fall back to image 0.
            for(int i = 0; i < accountBgGrid.transform.childCount; i++)
            {
                Common_AccountImage Bg = accountBgGrid.transform.GetChild(i).GetComponent<Common_AccountImage>();

                Bg.Set(accImgDataList[selectListIndex].Index, selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == Bg.GetBGColorIndex());
            }
        }
        // 선택된 이미지가 없다면 기본 이미지로 갱신
        else
        {
            for (int i = 0; i < accountBgGrid.transform.childCount; i++)
            {
                Common_AccountImage Bg = accountBgGrid.transform.GetChild(i).GetComponent<Common_AccountImage>();

                Bg.Set(0, selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == Bg.GetBGColorIndex());
            }
        }
    }//====================================================================================================    
     
    /// <summary>
    /// Rebuilds the colour grid from scratch, so repeated calls don't stack swatches. It first
    /// finds the stored bg colour in the table; if no entry matches, selectBGColorIndex keeps its
    /// previous value. Each swatch is named by its position and drawn with the currently selected
    /// image.
    /// </summary>
    private void UpdateAccBgScrollView()
    {
        Util.RemoveAllChild(accountBgGrid.gameObject);

        // 현재 선택된 인덱스 구하기
        for(int i = 0; i< accBGColorDataList.Count; i++)
        {
            if(accBGColorDataList[i].Index == Singleton<GameManager>.instance.NetdataManager.GetDelegatee().bg)
            {
                selectBGColorIndex = i;
            }
        }

        for(int i = 0; i < accBGColorDataList.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(accountBgGrid.gameObject, common_AccountImageObj);
            obj.name = i.ToString();

            Common_AccountImage tmp = obj.GetComponent<Common_AccountImage>();
            tmp.Set(accImgDataList[selectListIndex].Index, false);
            tmp.SetBgColor(accBGColorDataList[i].Index);

            UIEventListener.Get(obj).onClick = AccountBgClick;

            // 선택된 아이템이라면 클릭 처리
            if (selectBGColorIndex == i)
            {
                // The stored colour is already selected at this point, so the first call deselects
                // it and the second selects it again. The index ends unchanged, but the two calls
                // mark this swatch and paint the image items with its colour. Swatches created
                // after this one start unmarked.
                AccountBgClick(obj);
                AccountBgClick(obj);
            }
        }

        // 간혹 스크롤 위치가 왼쪽에 딱 붙어 있지 않은 현상으로 Grid의 active를 체크를 하자
        accountBgGrid.Reposition();
        accountBgScrollView.ResetPosition();

        // Turning the grid off and on after the reset is the active-state step the comment above
        // relies on to settle the scroll position at the left edge.
        accountBgGrid.gameObject.SetActive(false);
        accountBgGrid.gameObject.SetActive(true);
    }

    private void AccountBgClick(GameObject go)
    {                
        Common_AccountImage select = go.GetComponent<Common_AccountImage>();

        // 선택된 아이템이라면 비선택
        if (selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == select.GetBGColorIndex())
        {
            selectBGColorIndex = -1;
        }
        else
        {
            // 선택한 아이템의 인덱스 구함
            for (int i = 0; i < accBGColorDataList.Count; i++)
            {
                if (accBGColorDataList[i].Index == select.GetBGColorIndex())
                {
                    selectBGColorIndex = i;
                    break;
                }
            }
        }

        // 선택된 아이템의 선택 상태 갱신
        for (int i = 0; i < accountBgGrid.transform.childCount; i++)
        {
            // Marks only the swatch whose colour equals the selected entry; when no colour is
            // selected, every mark is cleared.
            Common_AccountImage Bg = accountBgGrid.transform.GetChild(i).GetComponent<Common_AccountImage>();

            Bg.UpdateSelectSprite(selectBGColorIndex != -1 && accBGColorDataList[selectBGColorIndex].Index == Bg.GetBGColorIndex());
        }        

        // 선택된 배경색이 있다면 선택된 배경색으로 전체 갱신
        if (selectBGColorIndex != -1)
        {
            // All 18 image items take the chosen colour, or colour 0 when none is selected, so the
            // previews follow the colour pick.
            for (int i = 0; i < accImgWrapContent.transform.childCount; i++)
            {
                Common_AccountImage tmp = accImgWrapContent.transform.GetChild(i).GetComponent<Common_AccountImage>();

                tmp.SetBgColor(accBGColorDataList[selectBGColorIndex].Index);
            }
        }
        // 선택한 배경색이 없다면 기본 배경색으로
        else
        {
            for (int i = 0; i < accImgWrapContent.transform.childCount; i++)
            {
                Common_AccountImage tmp = accImgWrapContent.transform.GetChild(i).GetComponent<Common_AccountImage>();

                tmp.SetBgColor(0);
            }
        }
    }//====================================================================================================

    /// <summary>
    /// type is always 1 here. The panel is hidden right after sending, without waiting for the
    /// reply; the stored data changes only in DelegateeCallback.
    /// </summary>
    private void OkClick(GameObject go)
    {
        WELVAVEX.EFDelegateeSet.Req send = new WELVAVEX.EFDelegateeSet.Req();
        send.delegatee.type = 1;
        if (selectListIndex != -1)
            send.delegatee.idx = accImgDataList[selectListIndex].Index;
        else
            send.delegatee.idx = 0;

        if (selectBGColorIndex != -1)
            send.delegatee.bg = accBGColorDataList[selectBGColorIndex].Index;
        else
            send.delegatee.bg = 0;
                
        send.SetCallBack(this.DelegateeCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, send);

        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.OPTION_PANEL);
    }

    private void DelegateeCallback(string data)
    {
        WELVAVEX.EFDelegateeSet.Ack recv = NJson.Decode<WELVAVEX.EFDelegateeSet.Ack>(data);
        // Stores the values the server sent back rather than the local selection, then fires
        // UpdateAccInfo so other views that read the delegatee refresh.
        Singleton<GameManager>.instance.NetdataManager.SetDelegatee(recv.delegatee);

        // UI갱신
        EventListener.TriggerEvent("UpdateAccInfo");
    }
}
