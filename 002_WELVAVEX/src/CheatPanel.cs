/*
 * Developer console panel: Submit splits the typed text on single spaces and dispatches on the
 * first token. Some commands only touch the client: they look up tables, log which sprite atlas
 * holds a name, shift server time or switch panels. Others build EFUpdateMyData, EFUpdateClanData,
 * EFCharacterEvol or EFGuideSetStep requests and send them to the game server through
 * NetworkManager. The "c ai" command fills addItemList through the recursive FindDeepMaterialItem.
 * SendAddItem then drains that list in chained requests, starting each one from the previous
 * response's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using RowDataContainer;

public class CheatPanel : BasePanel
{
    public UIInput CheatInput;
    /// <summary>
    /// Shared queue between FindDeepMaterialItem, which fills it, and SendAddItem, which removes
    /// entries from the front in batches. It is cleared at the start of each "c ai" command.
    /// </summary>
    private List<ItemList.DataSegment> addItemList = new List<ItemList.DataSegment>();
    static System.Action<string> ace;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        CheatInput.value = "Please Input CheatKey";
    }
    /// <summary>
    /// Every branch except "test" and "uitest" reads strSplit[1], so those commands need at least
    /// two tokens. int.Parse, long.Parse and double.Parse throw on non-numeric tokens. The "fc" and
    /// "fi" branches, and the "c ai" path, return before the final line, so the input keeps its
    /// text; other paths clear it.
    /// </summary>
    public void Submit()
    {
        string str = CheatInput.value;
        string[] strSplit = str.Split(' ');

        if (strSplit[0] == "fc")
        {
            TableManager.ShowItemList(int.Parse(strSplit[1]));
            return;
        }
        else if (strSplit[0] == "fi")
        {
            TableManager.ShowCharGrpList(long.Parse(strSplit[1]));
            return;
        }
        else if (strSplit[0] == "fa")
        {
            // Searches both atlasList and buildatlasList and logs every atlas that holds a sprite
            // with exactly this name. It does not stop at the first hit; the not-found warning
            // appears only when no atlas in either list matches.
            bool isFind = false;

            foreach (UIAtlas ua in Singleton<GameManager>.instance.UIManager.atlasList)
            {
                foreach(string name in ua.GetListOfSprites())
                {
                    if (strSplit[1] == name)
                    {
                        Debug.LogWarning(name + " Find Atlas: " + ua.name);
                        isFind = true;
                    }
                }
            }

            foreach (UIAtlas ua in Singleton<GameManager>.instance.UIManager.buildatlasList)
            {
                foreach (string name in ua.GetListOfSprites())
                {
                    if (strSplit[1] == name)
                    {
                        Debug.LogWarning(name + " Find Atlas: " + ua.name);
                        isFind = true;
                    }
                }
            }

            if (!isFind)
            {
                Debug.LogWarning(strSplit[1] + " Can't Find Atlas");
            }
        }
        else if (strSplit[0] == "c")
        {
            // Translates the second token into a server key, mostly unchanged. A few are renamed:
            // "asset", "vip", "spirit" and "set_mpvp_ticket" map to longer keys. Tokens three to
            // five become value1 to value3. For example, "c add_item 1001 5" sends key add_item
            // with value1 "1001" and value2 "5", and value3 is left unset.
            EFUpdateMyData.Req req = new EFUpdateMyData.Req();

            EFUpdateMyData.Req.UptData uptData = new EFUpdateMyData.Req.UptData();

            if (strSplit[1] == "add_soul_stone")
            {
                uptData.key = "add_soul_stone";
            }
            else if (strSplit[1] == "set_character_level")
            {
                uptData.key = "set_character_level";
            }
            else if (strSplit[1] == "asset")
            {
                uptData.key = "set_account_asset";
            }
            else if (strSplit[1] == "add_item")
            {
                uptData.key = "add_item";
            }
            else if (strSplit[1] == "add_jewel")
            {
                uptData.key = "add_jewel";
            }
            else if (strSplit[1] == "clear_dungeon")
            {
                uptData.key = "clear_dungeon";
            }
            else if (strSplit[1] == "clear_stage")
            {
                uptData.key = "clear_stage";
            }
            else if (strSplit[1] == "set_super_character")
            {
                uptData.key = "set_super_character";
            }
            else if (strSplit[1] == "reset_game")
            {
                uptData.key = "reset_game";
            }
            else if (strSplit[1] == "vip")
            {
                uptData.key = "set_vip_points";
            }
            else if (strSplit[1] == "open_secret_shop")
            {
                uptData.key = "open_secret_shop";
            }
            else if (strSplit[1] == "send_gift_box")
            {
                uptData.key = "send_gift_box";
            }
            else if (strSplit[1] == "clear_all_stage")
            {
                uptData.key = "clear_all_stage";
            }
            else if (strSplit[1] == "spirit")
            {
                uptData.key = "add_spirit";
            }
            else if (strSplit[1] == "reset_immortal")
            {
                uptData.key = "reset_immortal";
            }
            else if (strSplit[1] == "set_account_level")
            {
                uptData.key = "set_account_level";
            }
            else if (strSplit[1] == "reset_clan_stage")
            {
                uptData.key = "reset_clan_stage";
            }
            else if (strSplit[1] == "reset_daily_quest")
            {
                uptData.key = "reset_daily_quest";
            }
            else if (strSplit[1] == "set_guide_step")
            {
                uptData.key = "set_guide_step";
            }
            else if (strSplit[1] == "set_guide_step2")
            {
                uptData.key = "set_guide_step2";
            }
            else if (strSplit[1] == "open_friend_boss")
            {
                uptData.key = "open_friend_boss";
            }
            else if (strSplit[1] == "init_st_cnt")
            {
                uptData.key = "init_st_cnt";
            }
            else if (strSplit[1] == "add_ancient_ticket")
            {
                uptData.key = "add_ancient_ticket";
            }
            else if (strSplit[1] == "clear_fun_event")
            {
                uptData.key = "clear_fun_event";
            }
            else if (strSplit[1] == "join_invest_fund")
            {
                uptData.key = "join_invest_fund";
            }
            else if (strSplit[1] == "jewel_tree_level")
            {
                uptData.key = "jewel_tree_level";
            }
            else if (strSplit[1] == "clear_tower")
            {
                uptData.key = "clear_tower";
            }
            else if (strSplit[1] == "set_pvp_ticket")
            {
                uptData.key = "set_pvp_ticket";
            }
            else if (strSplit[1] == "set_mpvp_ticket")
            {
                uptData.key = "set_multi_pvp_ticket";
            }
            else if (strSplit[1] == "set_event_seqno")
            {
                uptData.key = "set_event_seqno";
            }
            else if (strSplit[1] == "ac")
            {
                // Puts one add_soul_stone entry with value2 "50000" for every character group
                // returned by GetChar_ListByOpen(1) into a single request. It returns early, so
                // the generic value1 to value3 handling below is skipped.
                var items = TableManager.GetChar_ListByOpen(1);
                foreach (var item in items)
                {
                    var uptData2 = new EFUpdateMyData.Req.UptData();
                    uptData2.key = "add_soul_stone";
                    uptData2.value1 = item.Evolution_Group_Index.ToString();
                    uptData2.value2 = "50000";
                    req.uptDatas.Add(uptData2);
                }
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                CheatInput.value = string.Empty;
                return;
            }
            else if(strSplit[1] == "acl")
            {
                // Sets every owned character with grade above zero to the level given in the third
                // token, which is required here, all in one request. Characters with grade 0 or
                // below are skipped.
                foreach(var item in Singleton<GameManager>.instance.NetdataManager.GetCharacterList())
                {
                    if (item.grade <= 0)
                        continue;

                    var uptData2 = new EFUpdateMyData.Req.UptData();
                    uptData2.key = "set_character_level";
                    uptData2.value1 = item.charGrp.ToString();
                    uptData2.value2 = strSplit[2];
                    req.uptDatas.Add(uptData2);
                }
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                CheatInput.value = string.Empty;
                return;
            }
            else if (strSplit[1] == "ai")
            {
                addItemList.Clear();

                // The third token is a character group index. Its Attribute and Position select
                // the equipment improvement rows for grades 1 through 21, and every material key
                // of those rows is expanded down to base items.
                Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(int.Parse(strSplit[2]));

                for (int gradeIdx = 1; gradeIdx <= 21; ++gradeIdx)
                {
                    Equipment_Improvement.DataSegment[] dataSegs = TableManager.GetEquipmentImprovementByAttributePositionGrade(charList.Attribute, charList.Position, gradeIdx).ToArray();
                    foreach (var seg in dataSegs)
                    {
                        foreach (var ItemId in seg.Material.Keys)
                        {
                            FindDeepMaterialItem(ItemId, addItemList);
                        }
                    }
                }
                // Nothing is sent in this step when no base item qualifies. SendAddItem still
                // sends a request with an empty uptDatas list.
                SendAddItem();
                return;
            }

            if (strSplit.Length >= 3)
            {
                uptData.value1 = strSplit[2];
            }

            if (strSplit.Length >= 4)
            {
                uptData.value2 = strSplit[3];
            }

            if (strSplit.Length >= 5)
            {
                uptData.value3 = strSplit[4];
            }

            req.uptDatas.Add(uptData);

            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else if (strSplit[0] == "characterbuy")
        {
            var req = new EFCharacterEvol.Req();
            req.charGrp = int.Parse(strSplit[1]);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else if (strSplit[0] == "tutorial_clear")
        {
            // With a second token, that number becomes the guide step. Without one, 20 is used. On
            // the response, the callback stores the same step locally and hides the tutorial
            // panel, so the local state changes only after the server answers.
            var req = new EFGuideSetStep.Req();
            if (strSplit.Length >= 2)
            {
                req.guide = int.Parse(strSplit[1]);
                req.SetCallBack(obj =>
                {
                    Singleton<GameManager>.instance.NetdataManager.SetGuideStep(int.Parse(strSplit[1]));
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.TUTORIAL_PANEL);
                });
            }
            else
            {
                req.guide = 20;
                req.SetCallBack(obj =>
                {
                    Singleton<GameManager>.instance.NetdataManager.SetGuideStep(20);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.TUTORIAL_PANEL);
                });
            }
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else if (strSplit[0] == "cd")
        {
            // Reuses the EFUpdateMyData entry type inside a clan request. "reset_clan_dungeon" is
            // sent as key "reset_dungeon", and the third token becomes value1. The target clan
            // comes from GetJoinClan(), so the player must belong to a clan.
            EFUpdateClanData.Req req = new EFUpdateClanData.Req();

            EFUpdateMyData.Req.UptData uptData = new EFUpdateMyData.Req.UptData();

            if (strSplit[1] == "set_clan_points")
            {
                uptData.key = "set_clan_points";
            }
            else if (strSplit[1] == "reset_clan_dungeon")
            {
                uptData.key = "reset_dungeon";
            }

            if (strSplit.Length >= 3)
            {
                uptData.value1 = strSplit[2];
            }

            req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            req.uptDatas.Add(uptData);

            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else if (strSplit[0] == "clientcheck")
        {
            // Unlike "fa", this checks only atlasList, uses GetSprite, and stops at the first
            // atlas that has the sprite.
            if(strSplit[1] == "icon")
            {
                string name = strSplit[2];
                bool isFind = false;
                for (int i = 0; i < Singleton<GameManager>.instance.UIManager.atlasList.Count; ++i)
                {
                    if (Singleton<GameManager>.instance.UIManager.atlasList[i].GetSprite(name) != null)
                    {
                        Debug.Log("Find IT!! : " + Singleton<GameManager>.instance.UIManager.atlasList[i].name);
                        isFind = true;
                        break;
                    }
                }

                if(!isFind)
                {
                    Debug.Log("Find false : " + name);
                }
            }
        }
        else if (strSplit[0] == "addsecound")
        {
            // Parses the second token as a double and passes it to AddServerTime; no request is
            // sent.
            Singleton<GameManager>.instance.NetdataManager.AddServerTime(double.Parse(strSplit[1]));
        }
        else if (strSplit[0] == "test")
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEST_PANEL);
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHEAT_PANEL);
        }
        else if (strSplit[0] == "uitest")
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.UI_TEST_PANEL);
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHEAT_PANEL);
        }
        CheatInput.value = string.Empty;
    }

    /// <summary>
    /// Walks the improvement tree depth-first. An item with a Materials_Improvement row is replaced
    /// by its own materials, and recursion ends only at items without such a row. A base item is
    /// added to addItemList when the account holds fewer than 100, it exists in ItemList, and its
    /// ID is not already queued. Example: A is made from B and C. With 30 B and 150 C owned, only B
    /// is queued.
    /// </summary>
    void FindDeepMaterialItem(long matItemID, List<ItemList.DataSegment> AddItemList)
    {
        Materials_Improvement.DataSegment matParts = TableManager.GetMaterialsImprovementByParts(matItemID);
        if (matParts == null)
        {
            if(Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(matItemID) < 100)
            {
                var item = TableManager.GetItemListByItemID(matItemID);
                if(addItemList.Find(x => x.ID == matItemID) == null && item != null)
                {
                    addItemList.Add(item);
                }
            }
        }
        else
        {
            foreach (var itemID in matParts.Material.Keys)
            {
                FindDeepMaterialItem(itemID, AddItemList);
            }
        }
    }

    /// <summary>
    /// Sends at most 10 add_item entries per request, each granting 999 of one queued item, and
    /// removes them from the front of addItemList. The callback calls SendAddItem again while
    /// entries remain, so requests go out one after another. For example, 23 queued items produce
    /// batches of 10, 10 and 3.
    /// </summary>
    void SendAddItem()
    {
        var req = new EFUpdateMyData.Req();

        for (int i = 0; i < 10; ++i)
        {
            if (addItemList.Count == 0)
                break;

            var itemSeg = addItemList[0];
            EFUpdateMyData.Req.UptData uptData = new EFUpdateMyData.Req.UptData();
            uptData.key = "add_item";
            uptData.value1 = itemSeg.ID.ToString();
            uptData.value2 = "999";
            req.uptDatas.Add(uptData);
            addItemList.RemoveAt(0);
        }
        req.SetCallBack(data =>
        {
            EFUpdateMyData.Ack ack = NJson.Decode<EFUpdateMyData.Ack>(data);
            if (addItemList.Count > 0)
                SendAddItem();
        });
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }
}
