/*
 * Shows one stage's boss as a 3D model, rendered through a camera into a UITexture, together with
 * the boss's level and the account's stars for that stage. Set converts the stage's boss link row
 * into a Character record and creates the model only once. When the stage has no boss row, the
 * whole entry is hidden.
 */
using UnityEngine;

public class HeroesBattleList : MonoBehaviour {

	public Camera cam;
	public GameObject character3DRoot;
	public GameObject character3DPrefab;
	public UITexture texture;
	public RenderTexture renderTexture;

	public GradeGroup gradeGroup;
	public UILabel levelLabel;

	[HideInInspector]public RowDataContainer.StageInfo.DataSegment stageInfo;
	private LDCharacterProperty charData;
	
	private Common_3dCharacter common3dChar;
	
	[HideInInspector]public WELVAVEX.Character charInfo = new WELVAVEX.Character();
	
	public void Set(RowDataContainer.StageInfo.DataSegment stageInfo, int star)
	{
		this.stageInfo = stageInfo;
		RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID_MonsterGrade(stageInfo.StageID, (int)MONSTER_GRADE.BOSS);
		if(linkInfo != null)
		{
			// The local charData only converts the monster group and rank into an evolution group
			// and grade; the field of the same name is then rebuilt from charInfo with its costume
			// id.
			LDCharacterProperty charData = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank, 0);
			charInfo.charGrp = charData.Evolution_Group_Index;
			charInfo.grade = charData.Evolution_Grade;
			charInfo.level = linkInfo.MonsterLevel;
			
			this.charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
			
			// The model is created on the first Set only, and later calls keep it. Its callback
			// puts the model in the idle state at the root's origin.
			if(null == common3dChar) {
				GameObject obj = NGUITools.AddChild(character3DRoot, character3DPrefab);
				common3dChar = obj.GetComponent<Common_3dCharacter>();
				
				common3dChar.Set3dCharacter(
					Common_3dCharacter.Type.NONE_TITLE, 
					this.charData.Evolution_Group_Index, 
					charInfo.grade, 
					charInfo.costume.id, 
					charInfo.level, 
					charInfo.spirit, 
					() => {
					common3dChar.modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle);
					obj.transform.localPosition = Vector3.zero;
				}
				);
			}
			
			// Every Set creates a new RenderTexture with a 24-bit depth buffer, sized to the
			// UITexture, and shares it between the camera and the texture.
			RenderTexture rt = new RenderTexture(texture.width, texture.height, 24);
			cam.targetTexture = rt;
			texture.mainTexture = cam.targetTexture;

			// Stars come from the account's cleared stages, keyed by the stage ID string; an
			// uncleared stage shows zero.
			if(Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages.ContainsKey(stageInfo.StageID.ToString()))
			{
				gradeGroup.SetGrade(Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.stages[stageInfo.StageID.ToString()].stars);
			}
			else
			{
				gradeGroup.SetGrade(0);
			}
			
			levelLabel.text = charInfo.level.ToString();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
