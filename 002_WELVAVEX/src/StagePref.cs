using UnityEngine;
using System.Collections.Generic;

public class StagePref : MonoBehaviour
{
    public UISprite backgroundSprite;
    public UISprite objectSprite;

    public GameObject stageButtonRoot;
    public GameObject stageButtonPref;
    public UILabel testLabel;

    public GameObject cloudSprite;

    List<GameObject> stageButtonList = new List<GameObject>();

    public void Set(long dungeonID)
    {
        NGUITools.FindInParents<UIPanel>(cloudSprite).depth = NGUITools.FindInParents<UIPanel>(this.gameObject).depth + 1;
        RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);
        if(dungeonData != null)
        {
            this.gameObject.GetComponent<ExtraObjectScript>().data = dungeonData;
            this.gameObject.name = dungeonData.DungeonID.ToString();
            backgroundSprite.spriteName = dungeonData.Background;
            cloudSprite.SetActive(false);

            RowDataContainer.StageDesign.DataSegment stageDesignData = TableManager.GetStageDesignByBackground(dungeonData.DungeonID.ToString());
            if(stageDesignData != null)
            {
                this.gameObject.transform.localPosition = Variable.GetVector3((dungeonData.DungeonID - 1) * 800, dungeonData.DungeonID % 2 * 700, this.gameObject.transform.localPosition.z);
                
                RowDataContainer.StageInfo.DataSegment[] stageList = TableManager.GetStageInfoByDungeonID(dungeonData.DungeonID);

                for (int i = stageButtonRoot.transform.childCount; i < stageList.Length; i++)
                {
                    GameObject go = NGUITools.AddChild(stageButtonRoot, stageButtonPref);
                    stageButtonList.Add(go);
                    UIEventListener.Get(go).onClick = SelectAdventure;
                }

                for (int i = 0; i < stageList.Length; i++)
                {
                    stageButtonList[i].SetActive(true);
                    stageButtonList[i].GetComponent<StageButton>().SetStageButton(stageList[i]);
                    string[] pos = stageDesignData.Icon_Position[i].Split(',');
                    stageButtonList[i].transform.localPosition = Variable.GetVector3(float.Parse(pos[0]), float.Parse(pos[1]), stageButtonList[i].transform.localPosition.z);
                }

                for (int i = stageList.Length; i < stageButtonList.Count; i++)
                {
                    stageButtonList[i].SetActive(false);
                }

                string[] objectPos = stageDesignData.Object_Position.Split(',');
                if (objectSprite != null)
                {
                    objectSprite.spriteName = stageDesignData.Object_Background;
                    objectSprite.transform.localPosition = Variable.GetVector3(float.Parse(objectPos[0]), float.Parse(objectPos[1]), objectSprite.transform.localPosition.z);
                }
#if UNITY_EDITOR
                testLabel.text = string.Format("{0} ({1},{2})", dungeonID.ToString(), this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y);
#endif
            }
        }        
    }

    void SelectAdventure(GameObject go)
    {
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData((RowDataContainer.StageInfo.DataSegment)go.GetComponent<ExtraObjectScript>().data);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, new BaseUIRelayData(UI_PANEL.STAGE_MAP_ENTER_PAENL, go.GetComponent<ExtraObjectScript>().data));
    }
}
